/*
 * Test mover for a sprite object. It starts at a random position and direction and moves at a
 * constant speed. Once it leaves the scene bounds it hides itself by disabling the sprite or
 * parking far off-screen, and it respawns at a new random spot after half a second.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;



public class CH_TEST_Mover : MonoBehaviour {
	
	public enum Options {
		EnableDisable,
		OutOfScreen
	}
	
	public Options options;
	public float speed;
	
	UISprite m_sprt;
	Vector3 m_direction;
	/// <summary>
	/// While set, Update neither moves the object nor starts another respawn coroutine.
	/// </summary>
	bool m_outOfScreen;
	
	void Start () {
	
		m_sprt = GetComponentInChildren<UISprite>();
		transform.localScale = Vector3.one;
		m_sprt.MakePixelPerfect();
		PlaceRandom();
	}
	
	void PlaceRandom() {
		m_outOfScreen = false;
		if ( options == Options.EnableDisable ){
			m_sprt.enabled = true;
		}
		// The integer Range excludes its maximum, so x is 0–1499 and y is 0–999.
		transform.localPosition = new Vector3( (float)Random.Range( 0 , 1500 ) , (float)Random.Range( 0 , 1000 ) , 0 );
		m_direction = new Vector3( Random.Range( -1f , 1f ) , Random.Range( -1f , 1f ) , 0f );
	}
	
	void Update () {
		if ( m_outOfScreen ){
			return;
		}
		// The direction is normalized, so speed is distance per second whatever random components
		// were drawn.
		transform.Translate( m_direction.normalized * speed * Time.deltaTime , Space.Self );
		
		// Leaving any edge of the CH_ScaleInfo scene size counts as out of screen.
		if ( transform.localPosition.x < 0f || transform.localPosition.x > CH_ScaleInfo.SceneWidth ||
		     transform.localPosition.y < 0f || transform.localPosition.y > CH_ScaleInfo.SceneHeight ){
			m_outOfScreen = true;
			if ( options == Options.OutOfScreen ){
				transform.position = new Vector3( -500f , -500f , 0f );
			}
			if ( options == Options.EnableDisable ){
				m_sprt.enabled = false;
			}
			StartCoroutine(WaitAndPlaceRandomCR() );
		}		
	}
	
	IEnumerator WaitAndPlaceRandomCR(){
		yield return new WaitForSeconds( 0.5f );
		PlaceRandom();
	}
	
}
