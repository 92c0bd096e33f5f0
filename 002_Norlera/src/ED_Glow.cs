/*
 * Pulses the material tint toward ToColor and back endlessly, 5 s per direction, and in LateUpdate
 * follows FollowTarget's X/Y plus Offset while keeping its own Z.
 */
using UnityEngine;

public class ED_Glow : MonoBehaviour 
{
	public Transform FollowTarget;
	public Vector3 Offset;
	public Color ToColor;

	private void Awake() 
	{
		var cfg = new GoTweenConfig().materialColor(ToColor, GoMaterialColorType.TintColor, false)
								.setIterations(-1).setEaseType(GoEaseType.QuadInOut);
		cfg.loopType = GoLoopType.PingPong;
		Go.to(gameObject, 5.0f, cfg);
	}

	private void LateUpdate()
	{
		var newPos = FollowTarget.position + Offset;
		transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
	}
}
