/*
 * Drives the in-game HUD. Awake wires the pause, back, tap-to-continue and interaction buttons,
 * and the boolean properties then show or hide the pause button, thunder-view button, inventory
 * and pause menu through their tweens. Each shown element stays disabled while its tween plays,
 * and is then enabled again or deactivated through WaitAndCallCR once the tween's duration has
 * passed. Two interaction slots remember the tappable each one offers, and a press hands that item
 * to OnItemSelectHandler, which routes it to TH_Controller. The back and tap-to-continue buttons
 * each hold a single callback that is cleared after it fires.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Norlera.Controller;

public class TH_UIManager : MonoBehaviour
{
	// Meta data
	private const int DisplayInventoryOnTutorialStep = 4;

	// Public fields
	public Transform BtnBack;
	public TH_UIRewardInfo RewardInfo;
    public TweenAlpha TwnFade;
	public TH_UIMap UIMap;
	public TH_UIInventory UIInventory;
	public UITweener TwnUIInventory;
	public TH_UIPaused UIPaused;
	public UITweener TwnUIPaused;
	public UIButtonEvent BtnPause;
	public UITweener TwnBtnPause;
	public UIButtonEvent BtnThunderView;
	public UITweener TwnBtnThunderView;
	public UISprite SprtThunderViewOn;
	public UISprite SprtThunderViewOff;
	public GameObject ConversationSide;
	public GameObject GoImgClueGarden;
	public GameObject GoImgClueLiving;
	public Material MatClueGarden;
	public Material MatClueLiving;
	public TH_UIInteract Interact1;
	public TH_UIInteract Interact2;
	public GameObject PuzzleFound;
	public Collider BtnTap;

    [HideInInspector] public bool ForceHideInventory = false; //Set to true if the inventory needs to be hidden regardelss of looking for its visibility state
	[HideInInspector] public bool ForceHideThunderView = false; //Set to true if the thunderview btn needs to be hidden regardelss of looking for its visibility state

	// Private variables
	public float FadeToAlpha = 0.65f;
	private TH_Tappable m_Interact1Item = null;
	private TH_Tappable m_Interact2Item = null;
	/// <summary>
	/// These start as no-op actions, so a click with nothing registered still has something to
	/// invoke. After each click they are reset to no-op, so a callback fires at most once per
	/// Activate call.
	/// </summary>
	private System.Action m_ClickBackHandler = () => {};
	private System.Action m_ClickTapToContinueHandler = () => {};

	// Init
	private void Awake()
	{
		// Unity still runs Awake on a disabled component of an active object, so with the
		// component disabled in the scene nothing here gets wired.
		if (!enabled)
		{
			return;
		}

		BtnPause.OnClickEvent += () => {
			TH_Controller.Instance.PauseGame();
		};
		// The button's group is hidden before the stored callback runs, and the callback is then
		// cleared.
		BtnBack.GetComponentInChildren<UIButtonEvent>().OnClickEvent += () => {
			BtnBack.parent.gameObject.SetActive(false);
			m_ClickBackHandler();
			m_ClickBackHandler = () => {};
		};
		BtnBack.parent.gameObject.SetActive(false);
		// The info text shown by ActivateTapToContinue is hidden before the stored callback runs.
		BtnTap.GetComponentInChildren<UIButtonEvent>().OnClickEvent += () => {
			BtnTap.gameObject.SetActive(false);
			TH_GameInfo.Instance.Hide();
			m_ClickTapToContinueHandler();
			m_ClickTapToContinueHandler = () => {};
		};
		BtnTap.gameObject.SetActive(false);
		//By doing this we block the users clicks on the while on a map transition and allow us to set the black fader on top
		TwnFade.gameObject.SetActive(true);
		TwnFade.ResetVisual(true);
		
		SprtThunderViewOff.enabled = false;

		Interact1.ButtonPressedEvent += Interact1PressHandler;
		Interact2.ButtonPressedEvent += Interact2PressHandler;

		// For example, at tutorial step 3 (below 4) the force flag is set first, so the
		// InventoryEnabled setter takes its immediate-deactivate branch instead of playing a
		// tween.
		if(DataController.Instance.GameData.AccountGlobalController.TutorialStep < DisplayInventoryOnTutorialStep)
        {
            ForceHideInventory = true;
            InventoryEnabled = false;
        }
	}

	/// <summary>
	/// The getter reports whether the button's parent is active. While ForceHideThunderView is set,
	/// assigning true does nothing and assigning false deactivates the parent at once. Otherwise
	/// false plays the tween backwards and deactivates the parent after its duration.
	/// </summary>
	public bool BtnThunderViewEnabled
	{
		get { return BtnThunderView.transform.parent.gameObject.activeSelf; }
		set
		{
			if (value)
			{
				if (!ForceHideThunderView)
				{
					BtnThunderView.transform.parent.gameObject.SetActive(true);
					// The button stays disabled until the show tween finishes, so it can't be
					// clicked mid-animation.
					BtnThunderView.enabled = false;
					TwnBtnThunderView.Play();
					StartCoroutine(WaitAndCallCR(TwnBtnThunderView.duration, () => {
						BtnThunderView.enabled = true;
					}));
				}

			}
			else
			{
				BtnThunderView.enabled = false;
				if (ForceHideThunderView)
				{
					BtnThunderView.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					TwnBtnThunderView.Play(false);
					StartCoroutine(WaitAndCallCR(TwnBtnThunderView.duration, () => {
						BtnThunderView.transform.parent.gameObject.SetActive(false);
					}));
				}

			}
		}
	}

    /// <summary>
    /// This property is write-only. False hides both icons temporarily but keeps m_Interact1Item
    /// and m_Interact2Item, so CurrentTarget and the press handlers still see those items.
    /// </summary>
    public bool ContextInteractionEnabled
	{
		set
		{
			if (value)
			{
				InteractionReappear();
			}
			else
			{
				Interact1.Hide(true);
				Interact2.Hide(true);
			}
		}
	}

    /// <summary>
    /// Follows the same show and hide pattern as BtnThunderViewEnabled, but has no force-hide flag.
    /// </summary>
    public bool BtnPauseEnabled
	{
		get { return BtnPause.gameObject.activeSelf; }
		set
		{
			if (value)
			{
				BtnPause.gameObject.SetActive(true);
				BtnPause.enabled = false;
				TwnBtnPause.Play();
				StartCoroutine(WaitAndCallCR(TwnBtnPause.duration, () => {
					BtnPause.enabled = true;
				}));
			}
			else
			{
				BtnPause.enabled = false;
				TwnBtnPause.Play(false);
				StartCoroutine(WaitAndCallCR(TwnBtnPause.duration, () => {
					BtnPause.gameObject.SetActive(false);
				}));
			}
		}
	}

	/// <summary>
	/// ForceHideInventory blocks showing, and when hiding it skips the reverse tween. Enabling is
	/// delayed by the tween duration.
	/// </summary>
	public bool InventoryEnabled
	{
		get { return UIInventory.gameObject.activeSelf; }
		set 
		{
			if (value) 
            {
                if (!ForceHideInventory)
                {
                    UIInventory.gameObject.SetActive(true);
                    UIInventory.enabled = false;
                    TwnUIInventory.Play();
                    StartCoroutine(WaitAndCallCR(TwnUIInventory.duration, () =>
                    {
                        UIInventory.enabled = true;
                    }));
                }
			} 
            else 
            {
				UIInventory.enabled = false;
                if (ForceHideInventory)
                {
                    TwnUIInventory.gameObject.SetActive(false);
                }
                else
                {
                    TwnUIInventory.Play(false);
                    StartCoroutine(WaitAndCallCR(TwnUIInventory.duration, () => {
                        TwnUIInventory.gameObject.SetActive(false);
                    }));
                }
			}
        }
	}

    /// <summary>
    /// Showing activates UIPaused. Hiding deactivates TwnUIPaused's object once the reverse tween's
    /// duration has passed.
    /// </summary>
    public bool PauseMenuEnabled
	{
		get { return UIPaused.gameObject.activeSelf; }
		set 
		{
			if (value)
			{
				UIPaused.gameObject.SetActive(true);
				UIPaused.enabled = false;
				TwnUIPaused.Play();
				StartCoroutine(WaitAndCallCR(TwnUIPaused.duration, () => {
					UIPaused.enabled = true;
				}));
			}
			else
			{
				UIPaused.enabled = false;
				TwnUIPaused.Play(false);
				StartCoroutine(WaitAndCallCR(TwnUIPaused.duration, () => {
					TwnUIPaused.gameObject.SetActive(false);
				}));
			}
		}
	}

	/// <summary>The interactive item offered now, slot 1 before slot 2; null if none.</summary>
	public TH_InteractiveItem CurrentTarget
	{
		get {
			TH_Tappable item = m_Interact1Item != null ? m_Interact1Item : m_Interact2Item;
			return item != null ? item.GetComponent<TH_InteractiveItem>() : null;
		}
	}

	// Public functions
	public void ShowInteraction(TH_Tappable tappable)
	{
		// SpeechBubble and Door go to slot 1, and Trophy goes to slot 2. Any other icon is neither
		// shown nor stored. A new tappable replaces whatever the slot held.
		switch (tappable.Icon)
		{
			case TH_SelectIcon.SpeechBubble:
			case TH_SelectIcon.Door:
				Interact1.Show(tappable);
				m_Interact1Item = tappable;
				break;
			case TH_SelectIcon.Trophy:
				Interact2.Show(tappable);
				m_Interact2Item = tappable;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Clears the slot picked by the icon even when that slot holds a different tappable. The temp
	/// flag is passed through to Hide.
	/// </summary>
	public void HideInteraction(TH_Tappable tappable, bool temp = false)
	{
		switch (tappable.Icon)
		{
			case TH_SelectIcon.SpeechBubble:
			case TH_SelectIcon.Door:
				Interact1.Hide(temp);
				m_Interact1Item = null;
				break;
			case TH_SelectIcon.Trophy:
				Interact2.Hide(temp);
				m_Interact2Item = null;
				break;
			default:
				break;
		}
	}

    //Used to bring the icons back after they've been temporarily hidden (ex. couldn't interact o.0)
    public void InteractionReappear()
    {
        Interact1.InteractionReappear();
        Interact2.InteractionReappear();
    }

	private void Interact1PressHandler()
	{
		// A null slot is ignored by OnItemSelectHandler.
		OnItemSelectHandler(m_Interact1Item);
	}

	private void Interact2PressHandler()
	{
		OnItemSelectHandler(m_Interact2Item);
	}

	public void ShowMap()
	{
		UIMap.gameObject.SetActive(true);
		UIMap.Show();
	}

	public void HideMap(System.Action finishedHandler)
	{
		UIMap.Hide();
		// The 0.3 s wait matches TH_UIMap.AnimationDuration. finishedHandler is invoked without a
		// null check, so callers must pass one.
		StartCoroutine(WaitAndCallCR(0.3f, () => {
			UIMap.gameObject.SetActive(false);
			finishedHandler();
		}));
	}

	/// <summary>
	/// Only Garden and Living have clue images; any other room does nothing. The texture name comes
	/// from the mission controller.
	/// </summary>
	public void ShowImageClue(MissionController mCtrl, RoomId roomId)
	{
		if (roomId == RoomId.Garden)
		{
			GoImgClueGarden.SetActive(true);
			ManageTextures.Instance.LoadTexture(MatClueGarden, mCtrl.StrTexName);
		}
		if (roomId == RoomId.Living)
		{
			GoImgClueLiving.SetActive(true);
			ManageTextures.Instance.LoadTexture(MatClueLiving, mCtrl.StrTexName);
		}


	}
	
	public void HideImageClue(RoomId roomId)
	{
		// The texture is unloaded before its image object is deactivated.
		if (roomId == RoomId.Garden)
		{
			ManageTextures.Instance.UnloadTexture(MatClueGarden);
			GoImgClueGarden.SetActive(false);
		}
		if (roomId == RoomId.Living)
		{
			ManageTextures.Instance.UnloadTexture(MatClueLiving);
			GoImgClueLiving.SetActive(false);
		}
	}

	public void ShowPuzzleFound()
	{
		PuzzleFound.SetActive(true);
	}

	public void HidePuzzleFound()
	{
		PuzzleFound.SetActive(false);
	}

	/// <summary>
	/// The map, inventory and pause button are deactivated directly, skipping their tweens and the
	/// Enabled properties.
	/// </summary>
	public void ShowLoading()
	{
		FadeToHalf();
		UIMap.gameObject.SetActive(false);
		UIInventory.gameObject.SetActive(false);
		BtnPause.gameObject.SetActive(false);
	}

	/// <summary>
	/// FadeToBlack and FadeToHalf differ in the fader's local z (-5 against 1) and in their target
	/// alpha (1 against FadeToAlpha).
	/// </summary>
	public void FadeToBlack()
	{
		TwnFade.transform.SetLocalZ(-5f);
		TwnFade.to = 1f;
		TwnFade.Play();
	}

	public void FadeToHalf()
	{
		TwnFade.transform.SetLocalZ(1f);
		TwnFade.to = FadeToAlpha;
		TwnFade.Play();
	}

	public void FadeToNone()
	{
		// Plays the fade backwards and keeps whichever z the last fade set.
		TwnFade.Play(false);
	}

	/// <summary>
	/// Replaces any callback still pending, so only the most recent one fires.
	/// </summary>
	public void ActivateBtnBack(System.Action clickAction)
	{
		BtnBack.parent.gameObject.SetActive(true);
		m_ClickBackHandler = clickAction;
	}

	public void ActivateTapToContinue(System.Action clickAction)
	{
		BtnTap.gameObject.SetActive(true);
		TH_GameInfo.Instance.Display("GL_TapTheScreen");
		m_ClickTapToContinueHandler = clickAction;
	}

	/// <summary>
	/// TapItem values without a case fall through and do nothing. The Reward case needs a TH_Reward
	/// component on the item, and looks the reward up in the current room by that component's
	/// LinkedAchievement.
	/// </summary>
	private void OnItemSelectHandler(TH_Tappable item)
	{
		if (item == null)
		{
			return;
		}
		switch (item.TapItem)
		{
		case TH_TapItem.ThunderView:
			TH_Controller.Instance.SwitchToThunderView();
			break;
		case TH_TapItem.Trunk:
			TH_Controller.Instance.LoadScene(Scenes_Ench.trunk);
			break;
		case TH_TapItem.Door_Garden:
			TH_Controller.Instance.LoadRoom(RoomId.Garden);
			break;
		case TH_TapItem.Door_Basement:
			TH_Controller.Instance.LoadRoom(RoomId.Basement);
			break;
		case TH_TapItem.Door_Kitchen:
			TH_Controller.Instance.LoadRoom(RoomId.Kitchen);
			break;
		case TH_TapItem.Door_Living:
			TH_Controller.Instance.LoadRoom(RoomId.Living);
			break;
		case TH_TapItem.Door_Hall:
			TH_Controller.Instance.LoadRoom(RoomId.Hall);
			break;
		
		case TH_TapItem.Reward:
			TH_Controller.Instance.ShowReward(DataController.Instance.GameData.AccountGlobalController.RoomListController.CurrentRoom.Reward(item.GetComponent<TH_Reward>().LinkedAchievement));
			break;
		
		case TH_TapItem.Twiggy:
		case TH_TapItem.Chef:
		case TH_TapItem.Stomp:
		case TH_TapItem.Edison:
			TH_Controller.Instance.StartConversation(item.TapItem);
			break;

		case TH_TapItem.Twiggo:
		case TH_TapItem.Clara:
		case TH_TapItem.Grammy:
		case TH_TapItem.Ding:
			TH_Controller.Instance.StartSideCharConversation(item.TapItem);
			break;

		case TH_TapItem.Hall_GoldTrophies:
		case TH_TapItem.Hall_Paintings:
			TH_Controller.Instance.ShowRewardGroup(item.TapItem);
			break;
		}
	}

    public void ShowRewardInfo(RewardController reward)
	{
		// The panel is activated before Setup. Setup ends by resetting the tweens, so Show always
		// animates from the start.
		RewardInfo.gameObject.SetActive(true);
		RewardInfo.Setup(reward);
		RewardInfo.Show();
	}
	
	public void HideRewardInfo()
	{
        // The tweens are reset before deactivation, so the next Show starts from the initial
        // visual.
        RewardInfo.Reset();
		RewardInfo.gameObject.SetActive(false);
	}

	// Private functions
	private IEnumerator WaitAndCallCR(float delay, System.Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
}
