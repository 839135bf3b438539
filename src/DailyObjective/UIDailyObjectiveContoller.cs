/*
 * Declares a MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using TelneDor.Core;
using Sniper;

namespace DailyObjective
{
	public class UIDailyObjectiveContoller : MonoBehaviour
	{
		
		void Start ()
		{
			
		}

		void Update ()
		{
	
		}


	}
}
