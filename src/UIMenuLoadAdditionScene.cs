/*
 * Loads one extra scene additively when the component starts. If _setActive is set, it makes that
 * scene the active scene once it finishes loading.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIMenuLoadAdditionScene : MonoBehaviour
{
    [ScenePicker]
    [SerializeField]
    private string _additionSceneName;
    [SerializeField]
    private bool _setActive = true;

    private void Awake()
    {
        // The handler is added only when _setActive is true, and OnDestroy checks the same flag
        // before removing it.
        if(_setActive)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
        }
    }

    private IEnumerator Start( )
    {
        if (!string.IsNullOrEmpty(_additionSceneName))
        {
            yield return App.LoadSceneAdditiveAsync(_additionSceneName);
        }
    }


    private void OnDestroy()
    {
        if(_setActive)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
        }
    }

    public void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode sceneMode)
    {
        // The serialized name can be a full path, matched ignoring case, or a bare scene name,
        // matched exactly.
        if (scene.path.Equals(_additionSceneName, StringComparison.OrdinalIgnoreCase) || scene.name == _additionSceneName)
        {
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene);
        }
    }
}
