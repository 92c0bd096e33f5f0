/*
 * Central HUD and menu controller for a level. It is a lazily found singleton that passes values
 * on to meters and counters, runs the pause, continue and death screens by setting Time.timeScale,
 * and relays the audio and music toggles to BE_AudioManager. Two timed effects, the ticking score
 * and the pulsing energy warning, run in separate slots of one UpdateHandler keyed by the
 * UpdateHandlers enum, so either can start or stop without touching the other.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/UIManager")]
public class BE_UIManager : MonoBehaviour {
	
	// Variables
	
	public GameObject PauseScreen;
	public GameObject DeathScreen;
	
	public BE_UIBoostMeter UIBoostMeter;
	public BE_UIEnergyMeter UIEnergyMeter;
	public UISprite UIEnergyWarning;
	/// <summary>
	/// Phase of the warning pulse. It is not reset when the warning stops, so a restart continues
	/// from the last phase.
	/// </summary>
	private float m_EnergyWarning;
	public BE_UIHeightIndication UIHeightIndication;
	public BE_UIScore UIScore;
	public BE_UIGearCount UIGearCount;
	
	public UISlicedSprite ScreenBg;
	public BE_UIVictory UIVictory;
	
	public UITweener[] OnVictoryTween;
	public UITweener[] OnDeathTween;
	public UITweener[] OnPauseTween;
	public UIToggleButton[] OnPauseDisable;
	
	public GameObject DEBUG_Fps;
	public bool ShowFps = false;
	
	public GameObject DEBUG_OtherDebug;
	public bool ShowOtherDebug = false;
	
	public BE_UIShakeInstructions UIShakeInstructions;
	public GameObject UISpiderwebTutorial;
	
	public UIAudioToggle AudioToggle;
	public UIMusicToggle MusicToggle;
	
	public float ScoreAddInterval = 0.2f;
	private float m_ScoreAddTimer = 0.0f;
	/// <summary>
	/// Points still waiting to be counted up on screen. AddScore adds to this, and the score
	/// handler removes one per tick.
	/// </summary>
	private int m_ScoreToAdd = 0;
	
	private enum UpdateHandlers {
		ScoreAdd,
		EnergyWarning
	}
	
	private UpdateHandler m_UpdateHandler;

	// Singleton
	
	private static BE_UIManager m_Instance;
	/// <summary>
	/// Uses the same lazy lookup as BE_PoolManager: the scene is searched first, and otherwise a
	/// new UIManager object is created.
	/// </summary>
	public static BE_UIManager Instance {
		get {
			if(!m_Instance) {
				m_Instance = (BE_UIManager)FindObjectOfType(typeof(BE_UIManager));
				if(!m_Instance) m_Instance = new GameObject("UIManager").AddComponent(typeof(BE_UIManager)) as BE_UIManager;
			} return m_Instance;
		}
	}
	
	void OnDestroy() {
		Destroy(m_Instance);
		m_Instance = null;
	}
	
	// Lifecycle
	
	void Awake() {
		m_UpdateHandler = new UpdateHandler();
		
		// The debug overlays follow the inspector flags only once, at wake-up.
		DEBUG_Fps.SetActive(ShowFps);
		DEBUG_OtherDebug.SetActive(ShowOtherDebug);
		
		UIVictory.VictoryAnimationFinishedEvent += () => {
			DataController.Instance.GameData.BrokenEngineController.FinishedLevel();
		};
		
		AudioToggle.MuteAudioEvent += MuteAudioHandler;
		AudioToggle.UnmuteAudioEvent += UnmuteAudioHandler;

		MusicToggle.MuteMusicEvent += MuteMusicHandler;
		MusicToggle.UnmuteMusicEvent += UnmuteMusicHandler;
	}
	
	// Handlers

	private void MuteAudioHandler() {
		BE_AudioManager.Instance.Mute(true);
	}
	
	private void UnmuteAudioHandler() {
		BE_AudioManager.Instance.Mute(false);
	}

	private void MuteMusicHandler() {
		BE_AudioManager.Instance.StopMusic();
	}
	
	private void UnmuteMusicHandler() {
		BE_AudioManager.Instance.StartMusic();
	}
	
	void Start() {
		DataController.Instance.GameData.BrokenEngineController.StartLevel();
		
		// Victory tweens are disabled so they stay idle until FadeOutControls plays them. Death
		// and pause tweens are reset through UITweenReset.
		foreach(UITweener tween in OnVictoryTween) {
			tween.enabled = false;
		}
		
		foreach(UITweener tween in OnDeathTween) {
			UITweenReset.Reset(tween, true);
		}
		
		foreach(UITweener tween in OnPauseTween) {
			UITweenReset.Reset(tween, true);
		}
		
		UIEnergyWarning.alpha = 0.0f;
	}
	
	void Update() {
		m_UpdateHandler.Update();
	}

	public void StartDeathScreen() {
		// A timeScale of 0 freezes scaled time. Each death tween gets a woosh scheduled at its own
		// delay, and the pause toggles are disabled.
		Time.timeScale = 0;
		BE_AudioManager.Instance.PauseLoopingSounds();
		DeathScreen.SetActive(true);
		StartBgFadeIn();

		foreach(UITweener tween in OnDeathTween) {
			WaitManager.Instance.WaitAndCall(tween.delay, () => {
				BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Woosh);
			}, true);
			tween.Play(true);
		}
		foreach(UIToggleButton toggle in OnPauseDisable) {
			toggle.enabled = false;
		}
	}
	
	public void OnPauseBtn() {
		// The timescale guard makes a second press while already paused do nothing.
		if(Time.timeScale != 0) {
			Time.timeScale = 0;
			BE_AudioManager.Instance.PauseLoopingSounds();
			PauseScreen.SetActive(true);
			StartBgFadeIn();

			foreach(UITweener tween in OnPauseTween) {
				WaitManager.Instance.WaitAndCall(tween.delay, () => {
					BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Woosh);
				}, true);
				tween.Play(true);
			}
			foreach(UIToggleButton toggle in OnPauseDisable) {
				toggle.enabled = false;
			}
		}
	}
	
	public void OnContinueBtn() {
		// The pause tweens play in reverse. The game resumes after 0.3 s, and the pause screen
		// stays active until 0.5 s so the reversed tweens can play on it.
		if(Time.timeScale == 0) {
			// Resetting the timescale here causes the tweeners to call finish (0 duration, but next frame)
			BE_AudioManager.Instance.ResumeLoopingSounds();
			StartBgFadeOut();
			
			foreach(UITweener tween in OnPauseTween) {
				WaitManager.Instance.WaitAndCall(tween.delay, () => {
					BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Woosh);
				}, true);
				tween.Play(false);
			}
			foreach(UIToggleButton toggle in OnPauseDisable) {
				toggle.enabled = true;
			}
			WaitManager.Instance.WaitAndCall(0.3f, () => {
				Time.timeScale = 1.0f;
			}, true);
			WaitManager.Instance.WaitAndCall(0.5f, () => {
				PauseScreen.SetActive(false);
			}, true);
		}
	}
	
	public void FadeOutControls() {
		foreach(UITweener tween in OnVictoryTween) {
			tween.Play(true);
		}
	}
	
	public void StartVictoryScreen() {
		UIVictory.StartAnimation();
	}
	
	public void LifeRunEmpty(float duration) {
		UIEnergyMeter.RunEmpty(duration);
	}
	
	public void OnBoostPressed(bool IsPressed) {
		if(IsPressed) {
			BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.BoostPress);
			BE_Twiggy.Instance.StartBoost();
		} else {
			BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.BoostRelease);
			BE_Twiggy.Instance.StopBoost();
		}
	}
	
	public void SetBoostMeter(float val) {
		UIBoostMeter.SetValue(val);
	}
	
	public void SetBoostMeterEnabled(bool enabled) {
		UIBoostMeter.SetEnabled(enabled);
	}
	
	public void StartBrokenEngine() {
		UIBoostMeter.SetBrokenEngine();
	}
	
	public void StopBrokenEngine() {
		UIBoostMeter.SetEnabled(true);
	}
	
	public void SetEnergyMeter(float val) {
		UIEnergyMeter.SetValue(val);
	}
	
	public void AddScore(int score) {
		// Calls add up: two AddScore(2) calls leave 4 pending, and with a ScoreAddInterval of 0.2
		// the display rises one point with a tick sound about every 0.2 s, finishing after about
		// 0.8 s. Setting the handler again replaces the slot's lambda without losing the count.
		m_ScoreToAdd += score;
		m_UpdateHandler.SetHandler((int)UpdateHandlers.ScoreAdd, 
		                           () => {
									   m_ScoreAddTimer += Time.deltaTime;
									   if(m_ScoreAddTimer > ScoreAddInterval) {
										   // Subtracting the interval keeps the leftover time.
										   // Once nothing is pending, the timer is cleared and the
										   // slot is removed.
										   m_ScoreAddTimer -= ScoreAddInterval;
										   UIScore.AddScore(1);

										   BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.ScoreAdd);
										   m_ScoreToAdd--;
										   if(m_ScoreToAdd == 0) {
											   m_ScoreAddTimer = 0.0f;
											   m_UpdateHandler.RemoveHandler((int)UpdateHandlers.ScoreAdd);
										   }
									   }
									   }
		);
	}
	
	public void SetScore(int score) {
		// The session copy is a ushort, so values outside 0–65535 keep only their low 16 bits.
		BE_SessionDataLevel.PickupScore = (ushort)score;
		UIScore.SetScore(score);
	}
	
	public void SetHeightRemaining(float height) {
		UIHeightIndication.SetHeightRemaining(height);
	}
	
	public void AddGears(int count) {
		UIGearCount.AddGears(count);
	}
	
	public void StartEnergyWarning() {
		m_UpdateHandler.SetHandler((int)UpdateHandlers.EnergyWarning, () => {
			// The phase advances 10 rad/s, about one cycle every 0.63 s. The alpha is above 0 only
			// while the sine exceeds 0.5, roughly a third of each cycle, and goes as low as -1.5.
			m_EnergyWarning += Time.deltaTime * 10.0f;
			UIEnergyWarning.alpha = Mathf.Sin(m_EnergyWarning) - 0.5f;
			});
	}
	
	public void StopEnergyWarning() {
		m_UpdateHandler.RemoveHandler((int)UpdateHandlers.EnergyWarning);
		UIEnergyWarning.alpha = 0.0f;
	}
	
	public void ShowSpiderwebInfo() {
		UIShakeInstructions.gameObject.SetActive(true);
		
		// The shake instructions always show, while the tutorial shows only until the first
		// spiderweb has been passed.
		if(!DataController.Instance.GameData.BrokenEngineController.PassedFirstSpiderweb) {
			UISpiderwebTutorial.SetActive(true);
		}
	}
	
	public void HideSpiderwebInfo() {
		UIShakeInstructions.Hide();
		
		if(UISpiderwebTutorial.activeSelf) {
			UISpiderwebTutorial.SetActive(false);
		}
	}
	
	public void StartBgFadeIn() {
		// The background is activated before its alpha tween plays forward. Fade-out only reverses
		// the tween and leaves the object active.
		ScreenBg.gameObject.SetActive(true);
		ScreenBg.GetComponent<TweenAlpha>().Play(true);
	}
	
	public void StartBgFadeOut() {
		ScreenBg.GetComponent<TweenAlpha>().Play(false);
	}
}
