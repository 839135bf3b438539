using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// Loads a bundle, then a scene, unloading the bundle once the scene has loaded.
/// </summary>
public class LoadBunlde : MonoBehaviour
{   
    public string bundleName;
    public string sceneName;
    private AssetBundle assetBundle;
    private void Awake()
    {
        // Subscribed in Awake so the handler is in place before Start triggers the load; kept
        // through the load, which would destroy it first, until the bundle is unloaded.
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        DontDestroyOnLoad(gameObject);
    }

    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (assetBundle != null)
        {
            // false keeps objects already loaded from the bundle alive while releasing the bundle
            // itself.
            assetBundle.Unload(false);
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Path is relative to the working directory; a missing file gives null and the loop
        // throws.
        assetBundle = AssetBundle.LoadFromFile("Assets/Datas/"+bundleName);
        foreach (var item in assetBundle.GetAllScenePaths())
        {
            print(item);
        }
        SceneManager.LoadScene(sceneName);
    }

    void OnDestroy()
    {
        // Unsubscribes so the static event holds no reference to a destroyed object.
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
    }
}
