using UnityEngine;
using Sniper.UI.Game.GameScreen;
public class TestNumbricSound : MonoBehaviour
{
    public UIAnimatedNumericalText animatedNumericalText;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Run from the component's context menu in the inspector.
    /// </summary>
    [ContextMenu("test")]
    public void StartNumber()
    {
        // Resets to 0 without animation so the count always starts from zero.
        animatedNumericalText.SetNonAnimatedValue(0);
        // Counts up to 1000; 2 is passed as the animation's second argument.
        animatedNumericalText.SetValue(1000, 2);
    }
}
