using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every two seconds spawns a coin under this object aimed at target.
/// </summary>
public class SkullCOinTest : MonoBehaviour
{
    public GameObject prefab;

    public Transform target;
    // Start is called before the first frame update
    IEnumerator Start()
    {
       // Runs until the object is disabled or destroyed, since Start is a coroutine.
       while (true)
        {
            yield return new WaitForSeconds(2);
            GameObject go =GameObject.Instantiate(prefab);
            go.transform.SetParent(transform);
            // Resets scale after parenting, as SetParent keeps world scale by default.
            go.transform.localScale = Vector3.one;
            SkullCoin skullCoin = go.GetComponent<SkullCoin>();
            // Throws if the prefab has no SkullCoin component.
            skullCoin.Target = target;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
