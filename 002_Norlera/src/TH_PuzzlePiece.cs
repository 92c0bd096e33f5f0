/*
 * Runs a collectable piece that fades in when the camera looks close to it and can be tapped to
 * collect. A coroutine calls a swappable handler at a fixed interval. While the renderer is on
 * screen, that handler compares the screen-centre ray with the direction to the piece. It starts a
 * fade to the in-range or out-of-range colour, and hides the piece again once the angle grows too
 * large. Whether the player is in range comes from a sibling trigger. Only the in-range fade makes
 * the piece tappable. A tap plays a fly-to-camera animation, marks the mission finished, saves,
 * and finally deactivates the object.
 */
using UnityEngine;
using System.Collections;
using Norlera.Controller;

public class TH_PuzzlePiece : MonoBehaviour {
	/// <summary>
	/// Scale the piece grows to in its first 0.5 s after a tap, before it shrinks to 0.1 on the way
	/// off screen.
	/// </summary>
	private const float FinalUIScale = 1.5f;

	public bool IsVisible {
		get {
			return m_IsVisible;
		}
	}

	public bool IsInRange {
		get {
			return m_IsInRange;
		}
	}

	public bool IsTappable {
		get {
			return m_IsTappable;
		}
	}

	public RoomId RoomId;
	public int MissionIndex;

	bool m_IsVisible;
	bool m_IsInRange;
	bool m_IsTappable;

	Camera m_ThunderCam;
	/// <summary>
	/// Starts as an empty delegate so SlowUpdate can call it without a null check. It becomes
	/// AngleRangeUpdate while on screen and goes back to a no-op when off screen or once collected.
	/// </summary>
	System.Action m_SlowUpdateHandler = delegate { };

	GoTweenChain m_ShakeTween;
	GoTween m_ToOutOfRangeAlpha;
	GoTween m_ToVisibleAlpha;
	GoTween m_ToTransparent;

	void Awake () {
		// Takes the camera from the first TH_ThunderView in the scene; with none present the
		// GetComponent call hits a null reference.
		m_ThunderCam = (GameObject.FindObjectOfType(typeof(TH_ThunderView)) as TH_ThunderView).GetComponent<Camera>();

		// The range trigger is a sibling found by name: a piece named "Piece3" listens to
		// "Piece3_TR" under the same parent.
		var trigger = transform.parent.FindChild(gameObject.name + "_TR").GetComponent<TriggerUpwards>();
		trigger.OnTriggerEnterEvent += InRangeHandler;
		trigger.OnTriggerExitEvent += OutOfRangeHandler;

		m_IsInRange = false;
		m_IsTappable = false;

		var conf = new GoTweenConfig()
			.shake(new Vector3(0.1f, 0.05f, 0), GoShakeType.Position, 2, true)
			.setEaseType(GoEaseType.QuadInOut);
		// Repeats int.MaxValue times, so in practice it shakes for 0.5 s, pauses 0.8 s and loops
		// until rewound.
		m_ShakeTween = new GoTweenChain(new GoTweenCollectionConfig().setIterations(int.MaxValue));
		m_ShakeTween.append(new GoTween(transform, 0.5f, conf));
		m_ShakeTween.appendDelay(0.8f);

		conf = new GoTweenConfig()
			.materialColor(TH_PuzzlePieceHelper.Instance.Visible);
		m_ToVisibleAlpha = new GoTween(renderer.material, 2f, conf, ShowTweenCompleteHandler);

		conf = new GoTweenConfig()
			.materialColor(TH_PuzzlePieceHelper.Instance.OutOfRange);
		m_ToOutOfRangeAlpha = new GoTween(renderer.material, 2f, conf);

		conf = new GoTweenConfig()
			.materialColor(TH_PuzzlePieceHelper.Instance.Transparent);
		m_ToTransparent = new GoTween(renderer.material, 0.2f, conf);

		Go.addTween(m_ShakeTween);
		Go.addTween(m_ToOutOfRangeAlpha);
		Go.addTween(m_ToVisibleAlpha);
		Go.addTween(m_ToTransparent);

		// Kept after completion so they can be restarted many times; they are removed only in
		// OnDestroy. Rewind parks each one at its start, not playing.
		m_ShakeTween.autoRemoveOnComplete = false;
		m_ToOutOfRangeAlpha.autoRemoveOnComplete = false;
		m_ToVisibleAlpha.autoRemoveOnComplete = false;
		m_ToTransparent.autoRemoveOnComplete = false;

		m_ShakeTween.rewind();
		m_ToOutOfRangeAlpha.rewind();
		m_ToVisibleAlpha.rewind();
		m_ToTransparent.rewind();
	}

	/// <summary>
	/// Checks every SlowUpdateInterval seconds (0.2 s by default) rather than every frame.
	/// </summary>
	IEnumerator SlowUpdate() {
		while(true) {
			m_SlowUpdateHandler();
			yield return new WaitForSeconds(TH_PuzzlePieceHelper.Instance.SlowUpdateInterval);
		}
	}

	void AngleRangeUpdate() {
		Vector3 camForward = m_ThunderCam.ScreenPointToRay(
			new Vector3(
				m_ThunderCam.pixelWidth / 2,
				m_ThunderCam.pixelHeight / 2,
				0
			)
		).direction;
		Vector3 meToObject = transform.position - m_ThunderCam.transform.position;
		float angleToTarget = Vector3.Angle(camForward, meToObject);

		// With MinAngle 20, a piece 15° off the centre ray starts showing and one 25° off hides;
		// the m_IsVisible checks keep each transition from firing twice.
		if(angleToTarget < TH_PuzzlePieceHelper.Instance.MinAngle) {
			if(!m_IsVisible) {
				m_IsVisible = true;
				StartShowing();
			}
		} else {
			if(m_IsVisible) {
				// The short transparent fade is started while Hide pauses the two show fades, so
				// only one colour tween is running.
				m_ToTransparent.restart();
				Hide();
			}
		}
	}

	/// <summary>
	/// Attached only to the in-range fade. A piece that faded in while out of range stays
	/// untappable until it is hidden and shown again in range.
	/// </summary>
	void ShowTweenCompleteHandler(AbstractGoTween tween) {
		m_IsTappable = true;
		m_ShakeTween.restart();
	}
	
	void InRangeHandler(object sender, Collider other) {
		// Only colliders tagged "Player" change the range flag.
		if(other.tag == "Player") {
			m_IsInRange = true;
		}
	}

	void OutOfRangeHandler(object sender, Collider other) {
		if(other.tag == "Player") {
			m_IsInRange = false;
		}
	}

	void OnBecameVisible() {
		if(!enabled) { return; }
		m_SlowUpdateHandler = AngleRangeUpdate;
	}

	void OnBecameInvisible() {
		if(!enabled) { return; }
		Hide();
		// Snaps straight to transparent instead of fading, since an off-screen piece needs no
		// animation.
		renderer.material.color = TH_PuzzlePieceHelper.Instance.Transparent;
		m_SlowUpdateHandler = () => { };
	}

	void OnEnable() {
		StartCoroutine("SlowUpdate");
		// OnBecameVisible is not sent for a renderer already on screen when the component is
		// enabled, so visibility is checked here directly.
		if(renderer.isVisible) {
			OnBecameVisible();
		}
	}

	void OnDisable() {
		// The coroutine is started and stopped by name because StopCoroutine(string) only stops
		// coroutines started with the same string.
		StopCoroutine("SlowUpdate");
		Hide();
		renderer.material.color = TH_PuzzlePieceHelper.Instance.Transparent;
	}

	void OnDestroy() {
		Go.removeTween(m_ToVisibleAlpha);
		Go.removeTween(m_ToOutOfRangeAlpha);
		Go.removeTween(m_ShakeTween);
		Go.removeTween(m_ToTransparent);
	}

	/// <summary>
	/// Returns the piece to hidden and untappable; the colour is left to the caller.
	/// </summary>
	void Hide() {
		m_ToVisibleAlpha.pause();
		m_ToOutOfRangeAlpha.pause();
		m_ShakeTween.rewind();
		m_IsTappable = false;
		m_IsVisible = false;
	}

	void StartShowing() {
		m_ToTransparent.pause();

		TH_AudioManager.Instance.PuzzlePieceInView.AS.Play();

		// The range at the moment of showing picks the target colour; later range changes do not
		// re-fade a visible piece.
		if(m_IsInRange) {
			m_ToVisibleAlpha.restart();
			m_ToVisibleAlpha.playForward();
		} else {
			m_ToOutOfRangeAlpha.restart();
			m_ToOutOfRangeAlpha.playForward();
		}
	}

	void OnClick() {
		if(m_IsTappable) {
			// Clearing these first blocks a second tap and stops angle checks from hiding the
			// piece mid-animation.
			m_IsTappable = false;
			m_SlowUpdateHandler = () => { };

			TH_Controller.Instance.CamManager.ThunderViewFrozen = true;

			m_ToVisibleAlpha.pause();
			m_ToOutOfRangeAlpha.pause();
			m_ShakeTween.rewind();
			m_ToTransparent.pause();

			TH_AudioManager.Instance.PuzzlePieceFound.AS.Play();
			// The shared star particles are reparented onto this piece and centred on it;
			// CollectAnimationComplete hands them back to the piece's parent.
			TH_PuzzlePieceHelper.Instance.PsStars.transform.parent = transform;
			TH_PuzzlePieceHelper.Instance.PsStars.transform.localPosition = Vector3.zero;
			TH_PuzzlePieceHelper.Instance.PsStars.Play();

			float distFromCamera = 7.5f;
			float waitToMoveAway = 0.2f;

			// Flies 7.5 units along the screen-centre ray over 1 s. After a 0.2 s wait, it moves
			// over 0.5 s to 5 units along the ray through the bottom-left pixel while shrinking to
			// 0.1, and then finishes.
			Ray camRay = m_ThunderCam.ScreenPointToRay(
					new Vector3(
						m_ThunderCam.pixelWidth / 2,
						m_ThunderCam.pixelHeight / 2,
						0
					)
			);
			Vector3 targetPos = camRay.GetPoint(distFromCamera);
			transform.positionTo(1f, targetPos)
				.setOnCompleteHandler((obj) => {
					camRay = m_ThunderCam.ScreenPointToRay(
						new Vector3(
							0,
							0,
							0
						)
					);
					targetPos = camRay.GetPoint(5f);
					Go.to(transform, 0.5f, new GoTweenConfig()
						.position(targetPos)
						.setDelay(waitToMoveAway)
						.onComplete((obj2) => CollectAnimationComplete())
					);
					Go.to(transform, 0.5f, new GoTweenConfig()
						.scale(0.1f)
						.setDelay(waitToMoveAway)
					);
				});
			// camRay is still the centre ray here, since the completion handler reassigns it only
			// later; the piece turns to face back along it.
			transform.eularAnglesTo(1f, Quaternion.LookRotation(-camRay.direction).eulerAngles);
			transform.scaleTo(0.5f, Vector3.one * FinalUIScale);

			// Progress is recorded and saved at tap time, before the animation ends.
			var account = DataController.Instance.GameData.AccountGlobalController;
			account.PuzzleController.PuzzlePieceAchieved();
			account.RoomListController.Room(RoomId).Missions[MissionIndex].MissionStatus = MissionStatus.Finished;

			TH_Controller.Instance.UpdateInventory(false);
			TH_Controller.Instance.UpdateSidecharAnimation();
			DataController.Instance.GameData.SaveData();
		}
	}

	/// <summary>
	/// Undoes the tap's camera freeze and particle parenting; deactivating the object then runs
	/// OnDisable.
	/// </summary>
	void CollectAnimationComplete() {
		TH_Controller.Instance.CamManager.ThunderViewFrozen = false;
		TH_PuzzlePieceHelper.Instance.PsStars.Stop();
		TH_PuzzlePieceHelper.Instance.PsStars.transform.parent = transform.parent;
		TH_Controller.Instance.StartPuzzleFound();
		gameObject.SetActive(false);
	}
}
