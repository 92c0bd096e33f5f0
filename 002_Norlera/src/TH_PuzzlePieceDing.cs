/*
 * Runs a hidden puzzle piece that the player finds by sound. While the player is inside its
 * trigger sphere, a per-frame handler plays a ding whose interval depends on horizontal distance.
 * The handler also raises or lowers the piece's parent when that distance crosses the helper's
 * appear distance. Walking into the piece's own collider collects it. Collection plays stars and
 * an animation, marks a Basement mission finished and saves, then deactivates the object once the
 * animation's length has passed.
 */
using UnityEngine;
using System.Collections;
using Norlera.Controller;

public class TH_PuzzlePieceDing : MonoBehaviour {
	Transform m_Player;

	public int MissionIndex;
	
	GoTween m_BurstTween;	
	GoTweenFlow m_CatchTweenFlow;

	System.Action m_UpdateHandler = delegate { };

	float m_LoopInterval;
	float m_SqrRadius;
	
	bool m_Visible;
	bool m_Collected;
	float m_LoopTimer;

	void Awake () {
		m_Player = TH_Controller.Instance.Player.transform;

		// The range trigger is looked up beside this object's parent, by this object's name plus
		// "_TR".
		var trigger = transform.parent.parent.FindChild(gameObject.name + "_TR").GetComponent<TriggerUpwards>();
		trigger.OnTriggerEnterEvent += InRangeHandler;
		trigger.OnTriggerExitEvent += OutOfRangeHandler;
		// Stored squared so it can be compared with squared distances without a square root; it
		// uses the collider's radius field as is.
		m_SqrRadius = trigger.GetComponent<SphereCollider>().radius;
		m_SqrRadius *= m_SqrRadius;

		var conf = new GoTweenConfig()
			.position(new Vector3(0, 4, 0), true)
			.setEaseType(GoEaseType.BackInOut);
		m_BurstTween = new GoTween(transform.parent, 0.2f, conf);
		Go.addTween(m_BurstTween);
		m_BurstTween.autoRemoveOnComplete = false;
		m_BurstTween.rewind();

		m_Visible = false;
		m_LoopTimer = 0;
	}

	void Update() {
		m_UpdateHandler();
	}

	void SoundIntervalUpdate() {
		// Uses the piece's x and z at the player's height, so only horizontal distance counts.
		Vector3 heightCorrectedPos = new Vector3(transform.position.x, m_Player.position.y, transform.position.z);
		float sqrDistance = (heightCorrectedPos - m_Player.position).sqrMagnitude;
		// The ratio runs from 0 at the piece to 1 at the trigger edge: with radius 10 and the
		// player 5 units away it is 25/100 = 0.25.
		m_LoopInterval = Mathfx.Lerp(TH_PuzzlePieceHelper.Instance.MinLoopInterval, TH_PuzzlePieceHelper.Instance.MaxLoopInterval, sqrDistance / m_SqrRadius, TH_PuzzlePieceHelper.Instance.LoopLerpType);

		m_LoopTimer += Time.deltaTime;
		// The timer resets to 0 rather than subtracting the interval, so any overshoot past the
		// interval is dropped.
		if(m_LoopTimer >= m_LoopInterval) {
			m_LoopTimer = 0;
			TH_AudioManager.Instance.DingSound.AS.Play();
		}

		// DingAppearDistance was squared in the helper's Awake, so the default 8 means 8 units; at
		// exactly that distance neither branch changes state.
		if(!m_Visible && sqrDistance < TH_PuzzlePieceHelper.Instance.DingAppearDistance) {
			m_Visible = true;
			Show();
		}
		if(m_Visible && sqrDistance > TH_PuzzlePieceHelper.Instance.DingAppearDistance) {
			m_Visible = false;
			Hide();
		}
	}

	void InRangeHandler(object sender, Collider other) {
		// Trigger events are ignored while this piece is inactive or disabled.
		if(gameObject.activeSelf && enabled && other.tag == "Player") {
			m_UpdateHandler = SoundIntervalUpdate;
		}
	}

	void OutOfRangeHandler(object sender, Collider other) {
		if(gameObject.activeSelf && enabled && other.tag == "Player") {
			m_UpdateHandler = () => { };
		}
	}

	void OnEnable() {
		m_Collected = false;
		var origin = transform.position;
		RaycastHit groundhit;
		// Casts down from 6 units above the piece, up to 6 units, against RayMask. On a hit the
		// shared appear effect is placed 0.1 above the ground, laid flat and turned to the
		// parent's yaw; on a miss it stays where it was.
		if(Physics.Raycast(new Vector3(origin.x, origin.y + 6, origin.z), Vector3.down, out groundhit, 6, (int)TH_PuzzlePieceHelper.Instance.RayMask)) {
			TH_PuzzlePieceHelper.Instance.Appear.transform.position = groundhit.point + Vector3.up * 0.1f;
			TH_PuzzlePieceHelper.Instance.Appear.transform.rotation = Quaternion.Euler(90, transform.parent.localRotation.eulerAngles.y, 0);
		} else {
		}
	}

	void OnDisable() {
	}

	void OnDestroy() {
		Go.removeTween(m_BurstTween);
	}

	void Show() {
		TH_PuzzlePieceHelper.Instance.PlayAppear();
		// Both Show and Hide play the appear effect first and move the parent 0.2 s later; the
		// burst lifts the parent 4 units relative to its start.
		StartCoroutine(WaitAndCallCR(0.2f, () => {
			m_BurstTween.playForward();
			TH_AudioManager.Instance.PuzzlePieceInView.AS.Play();
		}));
	}

	void Hide() {
		TH_PuzzlePieceHelper.Instance.PlayAppear();
		StartCoroutine(WaitAndCallCR(0.2f, () => {
			m_BurstTween.playBackwards();
		}));
	}

	void OnTriggerEnter(Collider other) {
		// m_Collected blocks a second collection until OnEnable resets it.
		if(enabled && !m_Collected && other.tag == "Player") {
			m_Collected = true;
			m_UpdateHandler = () => { };

			TH_AudioManager.Instance.PuzzlePieceFound.AS.Play();
			TH_PuzzlePieceHelper.Instance.PsStars.transform.parent = transform;
			TH_PuzzlePieceHelper.Instance.PsStars.transform.localPosition = Vector3.zero;
			TH_PuzzlePieceHelper.Instance.PsStars.Play();
			animation.Play();

			// Waits the length of the "TH_PuzzleDing" clip before finishing.
			StartCoroutine(WaitAndCallCR(animation["TH_PuzzleDing"].length, () => {
				TH_Controller.Instance.StartPuzzleFound();
				CollectAnimationComplete();
			}));

			var account = DataController.Instance.GameData.AccountGlobalController;
			account.PuzzleController.PuzzlePieceAchieved();
			account.RoomListController.Room(RoomId.Basement).Missions[MissionIndex].MissionStatus = MissionStatus.Finished;

			TH_Controller.Instance.UpdateInventory(false);
			TH_Controller.Instance.UpdateSidecharAnimation();
			DataController.Instance.GameData.SaveData();
		}
	}

	void CollectAnimationComplete() {
		TH_Controller.Instance.CamManager.ThunderViewFrozen = false;
		TH_PuzzlePieceHelper.Instance.PsStars.Stop();
		TH_PuzzlePieceHelper.Instance.PsStars.transform.parent = transform.parent;
		gameObject.SetActive(false);
	}

	IEnumerator WaitAndCallCR(float delay, System.Action action) {
		yield return new WaitForSeconds(delay);
		action();
	}
}
