/*
 * Receives AppLovin SDK messages on a GameObject that survives scene loads, turns the event
 * strings into AppLovinEventId values and raises them through the static EventReceived delegate,
 * which AppLovinProvider subscribes to.
 */
using UnityEngine;

public class AppLovinCallbackReceiver : MonoBehaviour {

	public enum AppLovinEventId {
		NONE,
		LOADEDINTER,
		LOADEDREWARDED,
		LOADINTERFAILED,
		LOADREWARDEDFAILED,
		DISPLAYEDINTER,
		DISPLAYEDREWARDED,
		CLICKED,
		HIDDENINTER,
		HIDDENREWARDED,
		VIDEOBEGAN,
		VIDEOSTOPPED,
		REWARDAPPROVED,
		REWARDREJECTED,
	}

	public static System.Action<AppLovinEventId> EventReceived;

	void Awake() {
		// The object is renamed to the class name and that name is registered as the SDK listener,
		// so messages addressed by object name reach onAppLovinEventReceived.
		gameObject.name = this.GetType().Name;
		GameObject.DontDestroyOnLoad (gameObject);
		AppLovin.SetUnityAdListener(gameObject.name);
	}

	void onAppLovinEventReceived(string ev) {
		print("AppLovin Event:" + ev);
		// Strings not matched below stay NONE and are still raised.
		AppLovinEventId evtId = AppLovinEventId.NONE;
		switch (ev)
		{
		case "LOADEDINTER":
			evtId = AppLovinEventId.LOADEDINTER;
			break;

		case "LOADEDREWARDED":
			evtId = AppLovinEventId.LOADEDREWARDED;
			break;

		case "LOADINTERFAILED":
			evtId = AppLovinEventId.LOADINTERFAILED;
			break;

		case "LOADREWARDEDFAILED":
			evtId = AppLovinEventId.LOADREWARDEDFAILED;
			break;

		case "DISPLAYEDINTER":
			evtId = AppLovinEventId.DISPLAYEDINTER;
			break;

		case "DISPLAYEDREWARDED":
			evtId = AppLovinEventId.DISPLAYEDREWARDED;
			break;

		case "CLICKED":
			evtId = AppLovinEventId.CLICKED;
			break;

		case "HIDDENINTER":
			evtId = AppLovinEventId.HIDDENINTER;
			break;

		case "HIDDENREWARDED":
			evtId = AppLovinEventId.HIDDENREWARDED;
			break;

		case "VIDEOBEGAN":
			evtId = AppLovinEventId.VIDEOBEGAN;
			break;

		case "VIDEOSTOPPED":
			evtId = AppLovinEventId.VIDEOSTOPPED;
			break;

		case "REWARDAPPROVED":
			evtId = AppLovinEventId.REWARDAPPROVED;
			break;

		case "REWARDREJECTED":
		// A timeout, an early close and the info variant all count as a rejected reward, so the
		// pending video is reported as failed.
		case "REWARDTIMEOUT":
		case "USERCLOSEDEARLY":
		case "REWARDAPPROVEDINFO":
			evtId = AppLovinEventId.REWARDREJECTED;
			break;
		}

		// The delegate is null until someone subscribes.
		if(EventReceived != null)
			EventReceived(evtId);
	}
}
