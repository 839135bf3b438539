using UnityEngine;
using ZentaTra.Rendering;

/// <summary>
/// Holds a lighting map reference in two forms, a string chosen by picker and a direct object.
/// </summary>
public class LightingMapTest : MonoBehaviour
{
    /// <summary>
    /// The picker stores the chosen object's value in a string field.
    /// </summary>
    [UnityObjectPicker(typeof(LightMappingConfig))]
    public string LightingMap;

    public LightMappingConfig lightMapping;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
