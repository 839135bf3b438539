/*
 * Waits one second after the scene starts, then initializes Fabric and creates the IAP and App
 * singletons, in that order.
 */
using TelneDor.Core;
using UnityEngine;
using System.Collections;

public class AppInitializer : MonoBehaviour {
	void Start() {
		StartCoroutine(Initialize());
	}

	IEnumerator Initialize() {
		yield return new WaitForSeconds(1);

		Fabric.Runtime.Fabric.Initialize();

		AutoCreateSingleton<IAP>.Create();
		AutoLoadSingleton<App>.Create();
	}
}
