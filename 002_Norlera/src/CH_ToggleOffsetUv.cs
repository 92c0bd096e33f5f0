/*
 * Flips the renderer's texture X offset between its start and 0.25 further every SwitchDelay
 * seconds, giving a two-frame flicker.
 */
using UnityEngine;

public class CH_ToggleOffsetUv : MonoBehaviour {
	
	public float SwitchDelay = 1f;
	
	float m_NextImage;
	float m_OffsetX;
	bool m_OffsetStat = false;
	

	void Update () {
		if ( Time.time > m_NextImage )
		{
			m_NextImage = Time.time + SwitchDelay;
			
			if ( !m_OffsetStat )
			{
				m_OffsetX += 0.25f;
				m_OffsetStat = true;
			}
			
			else
			{
				m_OffsetX -= 0.25f;
				m_OffsetStat = false;
			}
			
			renderer.material.mainTextureOffset = new Vector2( m_OffsetX, 0 );
		}
	}
	
	/// <summary>
	/// Steps back to the start offset if disabled mid-flip, so re-enabling begins from the first
	/// frame.
	/// </summary>
	void OnDisable() {
		
		if ( m_OffsetStat )
		{
			m_OffsetStat = false;
			m_OffsetX -= 0.25f;
			renderer.material.mainTextureOffset = new Vector2( m_OffsetX, 0 );
		}
		
	}

}
