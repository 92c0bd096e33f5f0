/*
 * Moves a bee around the world's circumference along X at RotationSpeed units per second while
 * bobbing on Perlin noise around its starting height. Update calls whichever handler
 * m_UpdateHandler holds. When a Body or Propeller collider hits a child CollisionUpwards, the
 * handler switches to falling, the hit is counted and an achievement check runs. CS and its direct
 * children are then moved to layer 0, and the falling animation and a sound play. Once dead, the
 * component removes itself when it becomes invisible.
 */
using Norlera.Controller;
using UnityEngine;



[AddComponentMenu("Custom/BE/Bee")]
public class BE_Bee : MonoBehaviour
{
	public Transform TS;
	public Transform CS;

	public float RotationSpeed = 45.0f;
	public float NoiseSpeed = 0.5f;
	public float NoiseScale = 2.0f;
	public float FallSpeed = 10.0f;
	public float FallToSpeedDuration = 0.5f;

	private System.Action m_UpdateHandler;
	private Vector3 m_OriginalPos;
	private BE_TreeSpace m_TreeSpace;
	private float m_FallingValue;
	private bool m_IsDead;



	private void Start()
	{
		// LookAt aims the model at the vertical axis through the origin at its own height. The
		// ±90° yaw then turns it sideways, to the side chosen by RotationSpeed's sign.
		float offsetY = RotationSpeed > 0 ? 90 : -90;
		TS.FindChild("BE_Bee").LookAt(new Vector3(0.0f, TS.position.y, 0.0f));
		TS.FindChild("BE_Bee").Rotate(0, offsetY, 0);
		m_OriginalPos = CS.position;
		m_TreeSpace = TS.GetComponent<BE_TreeSpace>();
		m_UpdateHandler = OnUpdateFlying;

		foreach (CollisionUpwards cu in CS.GetComponentsInChildren<CollisionUpwards>())
		{
			cu.OnCollisionEnterEvent += OnChildCollisionEnter;
		}
	}


	private void OnBecameInvisible()
	{
		if ( m_IsDead )
		{
			Destroy( this );
		}
	}


	private void OnChildCollisionEnter(object sender, Collision collision)
	{
		// Only the first contact point's collider is checked.
		if (collision.contacts[0].otherCollider.tag == "Body" || collision.contacts[0].otherCollider.tag == "Propeller")
		{
            BE_SessionDataLevel.NumBeeHits++;

            DataController.Instance.GameData.BrokenEngineController.CheckRealtimeAchievement(AchievementId.BE_BeesKiller);

			m_UpdateHandler = OnUpdateFalling;
			m_IsDead = true;
			CS.gameObject.layer = 0;

			for ( int i = 0; i < CS.transform.childCount; i++ )
			{
				CS.transform.GetChild(i).gameObject.layer = 0;
			}

			Transform form = TS.FindChild("BE_Bee");

			form.animation.Stop();
			form.animation.Play("Falling");
            
			BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.BeeHit);
		}
	}


	private void Update()
	{
		m_UpdateHandler();
	}


	private void OnUpdateFlying()
	{
		float noiseOffset = Time.time * NoiseSpeed;
		Vector3 currentPos = CS.transform.position;
		// X is wrapped to the world's circumference so the bee keeps circling instead of drifting
		// off.
		float rotatedX = MathHelper.WrapFloat(currentPos.x + Time.deltaTime * RotationSpeed, BE_World.Instance.Circumference, true);
		// A slow noise term sampled at Time.time * NoiseSpeed swings roughly ±NoiseScale/2. A
		// second, unscaled term sampled at Time.time adds roughly ±0.5.
		float rotatedY = m_OriginalPos.y + (Mathf.PerlinNoise(noiseOffset, 0.0f) - 0.5f) * NoiseScale + Mathf.PerlinNoise(Time.time, 0.0f) - 0.5f;
		CS.transform.position = new Vector3(rotatedX, rotatedY, currentPos.z);
		m_TreeSpace.UpdatePosition();
	}


	private void OnUpdateFalling()
	{
		// With the default 0.5, m_FallingValue reaches 1 after half a second. Coserp eases the
		// blend, so horizontal speed fades to zero as the drop speed rises to FallSpeed (10 units
		// per second at the end).
		m_FallingValue += Time.deltaTime / FallToSpeedDuration;
		m_FallingValue = Mathf.Clamp01(m_FallingValue);

		float linearValue = Mathfx.Coserp(0.0f, 1.0f, m_FallingValue);
		float inverseValue = 1.0f - linearValue;

		Vector3 currentPos = CS.transform.position;
		float rotatedX = MathHelper.WrapFloat(currentPos.x + Time.deltaTime * inverseValue * RotationSpeed, BE_World.Instance.Circumference, true);
		float fallingY = currentPos.y - Time.deltaTime * linearValue * FallSpeed;
		CS.transform.position = new Vector3(rotatedX, fallingY, currentPos.z);
		m_TreeSpace.UpdatePosition();
	}
}
