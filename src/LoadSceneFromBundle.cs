using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneFromBundle : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // The bundle must be loaded before LoadScene so its scene can be found by name.
        AssetBundle bundle = AssetBundle.LoadFromFile("Assets/Bundles/StandaloneWindows/region1");
        SceneManager.LoadScene("Scene1");
    }
    // Update is called once per frame
    void Update()
    {

    }
}
