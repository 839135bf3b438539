/*
 * Holds inspector-assigned UI references and exposes them through INativeZone so a native ad can
 * be bound to them. Camera falls back lazily to the object tagged MainCamera.
 */
using UnityEngine;
using UnityEngine.UI;
using TelneDor.Services.AdsModule;
using AudienceNetwork;

public class UINativeZone : MonoBehaviour, INativeZone {
    
    [SerializeField] private Camera _camera;
    [SerializeField] private RectTransform _mediaView;
    [SerializeField] private RectTransform _ctaButton;
    [SerializeField] private RectTransform _iconView;
    [SerializeField] private AdChoices _adchoices;
    [SerializeField] private Text _advertiserName;
    [SerializeField] private Text _body;
    [SerializeField] private Text _callTOAction;
    [SerializeField] private Text _sponsored;
    [SerializeField] private Text _socialContext;

    public RectTransform MediaView { get { return _mediaView; } }
    public RectTransform CTARectTransform { get { return _ctaButton; } }
    public RectTransform IconView { get { return _iconView; } }
    public AdChoices AdChoices { get { return _adchoices; } }
    public Text AdvertiserName { get { return _advertiserName; } }
    public Text SocialContext { get { return _socialContext; } }
    public Text Body { get { return _body; } }
    public Text Sponsored { get { return _sponsored; } }
    public Text CallToAction { get { return _callTOAction; } }

    public Camera Camera
    {
        get
        {
            // A camera that is found is cached. If none is found, the property returns null and
            // the search repeats on the next access. Unity's null check also treats a destroyed
            // camera as missing.
            if (_camera == null)
            {
                var camObj = GameObject.FindGameObjectWithTag("MainCamera");

                if (camObj)
                {
                    _camera = camObj.GetComponent<Camera>();
                }
            }
            
            return _camera;
        }
    }
}
