/*
 * Fails the current tutorial mission 0.4 seconds after the character collides or its engine
 * breaks, until this object's mission completes and unsubscribes both handlers.
 */
using UnityEngine;

public class BE_TutorialFailOnCollision : MonoBehaviour {

	// Use this for initialization
	void Start () {
		BE_Twiggy.Instance.BodyCollidedEvent += WaitAndFail;
		BE_Twiggy.Instance.TwiggyBrokenEngineEvent += WaitAndFail;
		
		GetComponent<BE_TutorialMission>().MissionCompleteEvent += () =>
		{
			BE_Twiggy.Instance.BodyCollidedEvent -= WaitAndFail;
			BE_Twiggy.Instance.TwiggyBrokenEngineEvent -= WaitAndFail;
		};
	}
	
	/// <summary>
	/// Overload matching the collision event's Vector3 parameter.
	/// </summary>
	void WaitAndFail(Vector3 vec3)
	{
		WaitAndFail ();
	}
	void WaitAndFail()
	{
		WaitManager.Instance.WaitAndCall(0.4f, () =>
		{
			BE_TutorialManager.Instance.HandleMissionFailed();
		}, false);
	}

}
