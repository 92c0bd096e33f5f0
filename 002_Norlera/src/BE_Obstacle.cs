/*
 * Holds an obstacle's parts and its angle around the world Y axis. It keeps one damage particle
 * alive while at least one propeller hit is ongoing, by counting StartDamage and StopDamage calls.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Custom/BE/Obstacle")]
public class BE_Obstacle : MonoBehaviour 
{
	public Transform TSTarget;
	public Transform CSTarget;

	public Transform TSMain;
	public Transform CSMain;

	public BE_DamageType DamageType;

	public bool EmitsDust = true;

	private int m_PropellerHitCount = 0;
	private float m_Angle;
	private BE_DamageParticle m_DamageParticleInstance;

//--------------------------------------------------
	public float Angle
	{
		get
		{
			return m_Angle;
		}
	}

//--------------------------------------------------
	void Awake()
	{
		DebugUtils.Assert(TSTarget != null, "TSTarget is null");
		DebugUtils.Assert(CSTarget != null, "CSTarget is null");

		DebugUtils.Assert(TSMain != null, "TSMain is null");
		DebugUtils.Assert(CSMain != null, "CSMain is null");

		Vector3 pos = TSMain.position;
		// Angle in degrees from TSMain's X-Z position; e.g. (0, y, 5) gives atan2(5, 0) = 90
		// before wrapping.
		m_Angle = MathHelper.WrapAngle(Mathf.Atan2(pos.z, pos.x) * Mathf.Rad2Deg);
	}

//--------------------------------------------------
	void OnDestroy()
	{
		StopDamage();
	}

//--------------------------------------------------
	public void StartDamage(Vector3 pos)
	{
		if (DamageType == BE_DamageType.None)
			return;
		
		// Overlapping hits are counted: only the first StartDamage spawns the particle, and two
		// StartDamage calls need two StopDamage calls before it stops.
		m_PropellerHitCount++;

		if (m_DamageParticleInstance == null)
		{
			m_DamageParticleInstance = BE_PoolManager.Instance.SpawnDamageParticle(DamageType, pos);
		}
	}

//--------------------------------------------------
	public void StopDamage()
	{
		if (DamageType == BE_DamageType.None)
			return;

		// Calls without a matching StartDamage are ignored, so the count never drops below zero.
		if (m_PropellerHitCount > 0)
		{
			m_PropellerHitCount--;
			if (m_PropellerHitCount == 0)
			{
				m_DamageParticleInstance.StopEmitting();
				m_DamageParticleInstance = null;
			}
		}
	}
}
