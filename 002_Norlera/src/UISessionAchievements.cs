/*
 * Shows achievement banners during a session and after a victory, reached through a lazily found
 * singleton. ShowAchieved adds a banner above the earlier ones in GrpMove. It then replaces any
 * running tween chain with one that slides GrpMove down to reveal them all, holds for StayTime,
 * slides back, and hides everything. ShowOnVictory waits in real time and then stacks the final
 * achievements on one spot: a single banner slides in and stays, while several loop a chain as
 * CycleCR shows them one at a time. Tweens and waits use real time, so they still run when
 * timeScale is 0. ResetToGameState stops all of this and destroys the banners.
 */
using System .Collections ;
using System .Collections .Generic ;
using UnityEngine ;
using Norlera .Controller ;

public class UISessionAchievements :MonoBehaviour 
{
	// CONSTANTS ================
	public float ElementSpacing =20;
	public float ElementHeight =80 ;
	public float AnimateSpeed =0.2f ;
	public float StayTime =1.7f ;
	public float WaitBetweenTime =0.3f ;
	public float ZCorrection =-2 ;
	/// <summary>
	/// Awake snaps the local z to ZCorrection when it lies outside the range from x to y, which is
	/// -20 to 0 by default.
	/// </summary>
	public Vector2 ZCorrectionRange =new Vector2 (-20,0 );


	// MEMBERS FROM UNITY3D =======
	public GameObject AchievementPrefab ;
	public Transform GrpVictory ;
	public Transform GrpMove ;


	// MEMBERS AUTOMATIC ==========
	List <UIAchievement >m_Achievements ;
	List <AchievementController >m_FinalAchievements ;
	/// <summary>
	/// The one active chain. Each new show stops it before building a replacement.
	/// </summary>
	GoTweenChain m_Chain ;
	/// <summary>
	/// Banners added in the current session run. It sets the next slot index and the reveal height,
	/// and is reset when the chain completes.
	/// </summary>
	int m_NumShowing ;
	int m_CycleIndex ;


	// INSTANCE ==================
	static UISessionAchievements m_Instance =null ;
	public static UISessionAchievements Instance
	{
		get 
		{
			// Unity's null test also treats a destroyed instance as missing, so a new search is
			// made.
			if (!m_Instance )
			{
				m_Instance =FindObjectOfType (typeof (UISessionAchievements )) as UISessionAchievements ;
			}
			return m_Instance ;
		}
	}

	void OnDestroy ()
	{
		Destroy (m_Instance );
		m_Instance =null ;
	}


	// UNITY ==================
	void Awake ()
	{
		if (transform .localPosition .z <ZCorrectionRange .x 
		    ||transform .localPosition .z >ZCorrectionRange .y )
		{
			transform .SetLocalZ (ZCorrection );
		}
		ResetToGameState ();
	}

	void Start ()
	{
	}

	public void ResetToGameState ()
	{
		// These stops work because both coroutines are started by string name below.
		StopCoroutine ("WaitAndShowOnVictoryCR");
		StopCoroutine ("CycleCR");

		m_NumShowing =0 ;
		m_CycleIndex =0 ;
		m_Achievements =new List <UIAchievement >();

		// Returns GrpMove to ElementSpacing, the height that every show chain ends at.
		GrpMove .localPosition =new Vector3 (0 ,ElementSpacing ,0 );
		// Destroy is deferred to the end of the frame, so childCount stays fixed during the loop.
		for (int i =0 ;i <GrpMove .childCount ;i ++)
		{
			Destroy (GrpMove .GetChild (i ) .gameObject );
		}
		GrpVictory .gameObject .SetActive (false );
		GrpMove .gameObject .SetActive (false );


		if (m_Chain !=null )
		{
			m_Chain .pause ();
			m_Chain .destroy ();
		}
	}

	// PUBLIC ==================
	public void ShowAchieved (AchievementController controller )
	{
		GrpMove .gameObject .SetActive (true );

		AddAchievement (controller ,m_NumShowing );
		m_NumShowing ++;

		// A running chain is dropped so the new one can reveal all banners, including the one just
		// added.
		if (m_Chain !=null &&m_Chain .state ==GoTweenState .Running )
		{
			m_Chain .pause ();
			m_Chain .destroy ();
		}

		m_Chain =CreateShowChain (m_NumShowing );
		m_Chain .setOnCompleteHandler ((AbstractGoTween obj ) =>
		                                   {
			// Banners are hidden, not destroyed, and stay in m_Achievements. Only the count starts
			// over from slot 0.
			m_NumShowing =0 ;
			GrpMove .gameObject .SetActive (false );
			m_Chain .destroy() ;

			foreach (UIAchievement achieveData in m_Achievements)
			{
				achieveData .gameObject .SetActive (false );
			}
		}
		                              );

		Go .addTween (m_Chain );
		m_Chain .play ();
	}

	public void ShowOnVictory (List <AchievementController >finalAchievements ,float waitTime =0 )
	{
		m_FinalAchievements =finalAchievements ;
		StopCoroutine ("WaitAndShowOnVictoryCR");
		StartCoroutine ("WaitAndShowOnVictoryCR" ,waitTime );
	}

	/// <summary>
	/// The timing is the slide out, StayTime, and the slide back, each slide lasting AnimateSpeed.
	/// waitDelay is split half before and half after, so 0.3 gives 0.15 plus 0.2, 1.7, 0.2 and
	/// 0.15, for 2.4 s in total. A non-zero iterations value is passed on unchanged.
	/// </summary>
	GoTweenChain CreateShowChain (int amount ,int iterations =0 ,float waitDelay =0 )
	{
		var collConfig =new GoTweenCollectionConfig ()
			.setUpdateType (GoUpdateType .TimeScaleIndependentUpdate );
		if (iterations !=0 )
		{
			collConfig .setIterations (iterations );
		}

		var chain =new GoTweenChain( collConfig );
		if (waitDelay >0 )
		{
			chain .appendDelay (waitDelay /2 );
		}

		chain .append (TweenToHeight (HeightTarget (amount )));
		chain .appendDelay (StayTime );
		chain .append (TweenToHeight (ElementSpacing ));
		if (waitDelay >0 )
		{
			chain .appendDelay (waitDelay /2 );
		}

		return chain ;
	}

	void AddAchievement (AchievementController controller ,int index )
	{
		UIAchievement achieveUI =(Instantiate (AchievementPrefab ) as GameObject ) .GetComponent <UIAchievement >();
		achieveUI .transform .parent =GrpMove ;
		achieveUI .transform .localScale =Vector3 .one ;
		achieveUI .Create (controller );

		// Each banner sits one slot higher than the last: index 2 with height 80 and spacing 20
		// gives y 200.
		float posy =index *(ElementHeight +ElementSpacing );
		achieveUI .transform .localPosition =new Vector3 (0 ,posy ,0 );
		m_Achievements .Add (achieveUI );
	}

	float HeightTarget (int amount )
	{
		// This is how far down GrpMove slides to reveal amount banners. With defaults and amount 2
		// it is 10 - 200 = -190, which puts the two banners at -190 and -90.
		return ElementSpacing /2-(ElementHeight +ElementSpacing )*amount ;
	}

	GoTween TweenToHeight (float height )
	{
		return new GoTween (GrpMove ,AnimateSpeed ,new GoTweenConfig ()
		                                              .localPosition (new Vector3 (0 ,height ,0 ) ,false )
		                    );
	}
	// COROUTINES ================
	IEnumerator CycleCR (float duration )
	{
		while (true )
		{
			// Realtime is used so cycling continues while timeScale is 0.
			float waitTime =Time .realtimeSinceStartup +duration ;
			while (Time .realtimeSinceStartup<waitTime )
			{
				yield return 0 ;
			}

			m_CycleIndex ++;

			// Wraps to the first banner after the last one.
			if (m_CycleIndex >=m_Achievements .Count )
			{
				m_CycleIndex =0;
			}
			
			for (int i =0 ;i <m_Achievements .Count ;i ++)
			{
				m_Achievements [i ] .gameObject .SetActive (m_CycleIndex ==i );
			}
		}
	}

	IEnumerator WaitAndShowOnVictoryCR (float duration )
	{
		float waitTime =Time .realtimeSinceStartup +duration ;
		while (Time .realtimeSinceStartup<waitTime )
		{
			yield return 0 ;
		}

		foreach (AchievementController achievement in m_FinalAchievements )
		{
			// Every final banner goes in at slot 0. The loop below also zeroes their positions, so
			// they all overlap.
			AddAchievement (achievement ,0 );
		}
		if (m_Achievements .Count >0 )
		{
			GrpMove .gameObject .SetActive (true );
			GrpVictory .gameObject .SetActive (true );

			for (int i =0 ;i <m_Achievements .Count ;i ++)
			{
				m_Achievements [i ] .transform .localPosition =Vector3 .zero ;
				// Only the banner at m_CycleIndex is visible. ResetToGameState sets that index to
				// 0.
				m_Achievements [i ] .gameObject .SetActive (m_CycleIndex ==i );
			}

			if (m_Chain !=null &&m_Chain .state ==GoTweenState .Running )
			{
				m_Chain .pause ();
				m_Chain .destroy ();
			}


			// A lone banner gets a single slide down with no return, so it stays on screen.
			if (m_Achievements .Count ==1 )
			{
				var collConfig =new GoTweenCollectionConfig ()
					.setUpdateType (GoUpdateType .TimeScaleIndependentUpdate );

				m_Chain =new GoTweenChain( collConfig );
				m_Chain .append (TweenToHeight (HeightTarget (1 )));
			}
			else 
			{
				m_Chain =CreateShowChain (1 ,-1 ,WaitBetweenTime );
				StopCoroutine ("CycleCR");
				// CycleCR swaps the visible banner once per chain duration, so each loop of the
				// slide shows the next banner.
				StartCoroutine ("CycleCR" ,m_Chain .duration );
			}

			Go .addTween (m_Chain );
			m_Chain .play ();
		}
	}
}
