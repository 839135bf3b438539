using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads an additive scene, then a texture that may arrive later through a bundle.
/// </summary>
public class TestBundles : MonoBehaviour
{
    public RawImage rawImage;
    public int delayTime = 5;

    // Start is called before the first frame update
    void Start()
    {
        Framework.AppBase<App>.LoadSceneAdditiveAsync("sheji");
     
    }
    /// <summary>
    /// Nothing here starts this coroutine.
    /// </summary>
    IEnumerator DelayStart() {
        yield return new WaitForSeconds(delayTime);
        LoadTexture();
    }
    public void LoadTexture() {
        // 同样直接加载，贴图本身不在bundle中，加载会失败
        Texture2D tex = App.Bundles.LoadAsset<Texture2D>("assets/ui/backdrop-1.png");

        // On failure, waits for the next BundleReady and retries.
        if (tex == null)
        {
            // 当贴图加载失败的时候注册事件，
            // 当打完的bundle加载下来之后，会发送BundleReady事件，
            // 然后就可以再次加载了
            App.Bundles.BundleReady += OnBundleReady;
        }
        else
        {
            rawImage.texture = tex;
        }
    }
    // 被动执行bundle加完之后的逻辑
    public void OnBundleReady(string path) {
        // Unsubscribe before retrying so a second failure registers exactly one handler again.
        App.Bundles.BundleReady -= OnBundleReady;
        LoadTexture();
    }

    void OnDestroy() {
        // A retry still waiting for a bundle is dropped with this object.
        App.Bundles.BundleReady -= OnBundleReady;
    }
}
