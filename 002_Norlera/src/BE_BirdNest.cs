/*
 * Plays TargetAnimation each time a Body collider enters the assigned trigger while the BE_Twiggy
 * instance is not dead.
 */
using UnityEngine;



[AddComponentMenu("Custom/BE/BirdNest")]
public class BE_BirdNest : MonoBehaviour
{
	public TriggerUpwards Trigger;
	public Animation TargetAnimation;



	private void Awake()
	{
		Trigger.OnTriggerEnterEvent += (sender, collider) =>
		{
			if (collider.tag == "Body" && BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.Dead)
			{
				TargetAnimation.Play();
			}
		};
	}
}
