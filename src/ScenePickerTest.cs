using UnityEngine;

/// <summary>
/// Holds a scene name chosen through a picker attribute.
/// </summary>
public class ScenePickerTest : MonoBehaviour
{
    /// <summary>
    /// The false argument is passed to the picker; its meaning is set there.
    /// </summary>
    [ScenePicker(false)]
    public string selectScene;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
