using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Grows an image's fill each frame at a fixed rate.
/// </summary>
public class FillImage : MonoBehaviour
{
    public Image image;
    public float speed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Unity clamps fillAmount to 0..1, so the bar stops once full; speed 0.5 fills it in two
        // seconds.
        image.fillAmount += speed* Time.deltaTime;
    }
}
