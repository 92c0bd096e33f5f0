/*
 * Wraps the Target's legacy Animation component, addressing clips by AnimType names, and tweens
 * the Target's yaw for left, right and camera-facing turns.
 */
using UnityEngine;

public class ED_Animations : MonoBehaviour
{
	/// <summary>
	/// Each name must match a clip on Target's Animation, because every call looks the clip up by
	/// the value's ToString().
	/// </summary>
	public enum AnimType
	{
		FallCycle,
		TurnLR,
		TurnRL,
		JumpCycle,
		LandCycle,
		Run,
		Shock,
		SlideLR,
		SlideRL,
		Victory
	};

	public GameObject Target;
	public float RotationDuration = 0.12f;

	private Quaternion m_RotationLeft;
	private Quaternion m_RotationRight;
	private Quaternion m_RotationCamera;

	private GoTween m_TurnTween;

	/// <summary>
	/// Fixed yaw targets: -90 degrees for left, 90 for right and 160 for facing the camera.
	/// </summary>
	private void Awake()
	{
		m_RotationLeft = Quaternion.Euler(new Vector3(0f, -90f, 0f));
		m_RotationRight = Quaternion.Euler(new Vector3(0f, 90f, 0f));
		
		m_RotationCamera = Quaternion.Euler(new Vector3(0f, 160f, 0f));
	}

	public void PlayAnimation(AnimType animType, float fadeLength = 0.2f)
	{
		Target.animation.CrossFade(animType.ToString(), fadeLength);
	}

	public void StopAnimations()
	{
		Target.animation.Stop();
	}

	public void AnimationEnabled(bool isEnabled)
	{
		Target.animation.enabled = isEnabled;
	}

	public bool IsAnimationPlaying(AnimType animType)
	{
		return Target.animation.IsPlaying(animType.ToString());
	}

	public void SetAnimationSpeed(AnimType animType, float speed = 1f)
	{
		Target.animation[animType.ToString()].speed = speed;
	}

	public void SetAnimationTime(AnimType animType, float time = 0f)
	{
		Target.animation[animType.ToString()].time = time;
	}

	public void SetAnimationNormalizedTime(AnimType animType, float normalizedTime = 0f)
	{
		Target.animation[animType.ToString()].normalizedTime = normalizedTime;
	}

	public void TurnLeft()
	{
		m_TurnTween = Target.transform.eularAnglesTo(RotationDuration, m_RotationLeft.eulerAngles);
	}

	public void TurnRight()
	{
		m_TurnTween = Target.transform.eularAnglesTo(RotationDuration, m_RotationRight.eulerAngles);
	}

	public void TurnTowardsCamera()
	{
		// Removes the last left or right turn tween before turning toward the camera, so the two
		// tweens do not run together; the camera turn tween itself is not stored.
		Go.removeTween(m_TurnTween);
		Target.transform.eularAnglesTo(RotationDuration, m_RotationCamera.eulerAngles);
	}
}
