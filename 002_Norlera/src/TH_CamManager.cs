/*
 * Switches the view between the adventure camera, the thunder view, a fly-through animation,
 * per-achievement reward cameras, hall reward-group cameras and conversation cameras, by enabling
 * components and activating game objects. Each Show or Start call disables the adventure camera,
 * deactivates the thunder view object and activates its own camera; the matching Hide or End call
 * deactivates that camera and reactivates the thunder view object, leaving the adventure camera
 * disabled. Awake collects the child cameras, so the public calls need it to have run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Norlera.Controller;

public class TH_CamManager : MonoBehaviour {
    public Transform RewardCamParent;
    public GameObject CameraFly;

    private TH_AdventureCamera m_AdventureCamera;
    private TH_ThunderView m_ThunderView;
    private Dictionary<Norlera.Controller.AchievementId, TH_RewardCamera> m_RewardCamDict; 
    private Dictionary<TH_TapItem, Camera> m_RewardGroupCamDict; 

    private Camera m_ConversationCam;

    public event System.Action FlyFinishedEvent;

    /// <summary>
    /// ReadyEvent is raised on the adventure camera's first snapped frame after each enable.
    /// </summary>
    public void SetAdventureCamReadyAction(System.Action action) {
        m_AdventureCamera.ReadyEvent += action;
    }

    public float ThunderViewYRot { get { return m_ThunderView.YRotation; } }

    private void Awake() {
        m_AdventureCamera = GetComponentInChildren<TH_AdventureCamera>();
        m_ThunderView = GetComponentInChildren<TH_ThunderView>();
        m_RewardCamDict = new Dictionary<Norlera.Controller.AchievementId, TH_RewardCamera>();
        m_RewardGroupCamDict = new Dictionary<TH_TapItem, Camera>();
        TH_RewardCamera[] rewCameras = RewardCamParent.GetComponentsInChildren<TH_RewardCamera>();
        foreach (TH_RewardCamera cam in rewCameras) {
            // Keyed by the achievement each camera derives from its name, so two cameras linked to
            // the same achievement make Add throw; cameras stay inactive until ShowReward.
            m_RewardCamDict.Add(cam.LinkedAchievement, cam);
            cam.gameObject.SetActive(false);
        }
    }

    private void Start() {
        // Group cameras are found by object name and exist only in the Hall room; elsewhere the
        // dictionary stays empty and ShowRewardGroup finds no camera.
        if (DataController.Instance.GameData.AccountGlobalController.RoomListController.CurrentRoom.Id == RoomId.Hall) {
            m_RewardGroupCamDict.Add(TH_TapItem.Hall_GoldTrophies, GameObject.Find("GOLD_TROPHY_CAM").GetComponent<Camera>());
            m_RewardGroupCamDict.Add(TH_TapItem.Hall_Paintings, GameObject.Find("REWARD_HALL_PAINTING_CAM").GetComponent<Camera>());
        }
        
        foreach (Camera cam in m_RewardGroupCamDict.Values) {
            cam.gameObject.SetActive(false);
        }
    }

    public bool ThunderViewFrozen { 
        get { return m_ThunderView.IsFrozen; }
        set { m_ThunderView.IsFrozen = value; }
    }

    public void SwitchToThunderView() {
        m_AdventureCamera.enabled = false;
        m_ThunderView.enabled = true;
    }

    public void SwitchToAdventureView() {
        m_ThunderView.enabled = false;
        m_AdventureCamera.enabled = true;
    }

    public void PlayFly() {
        m_AdventureCamera.enabled = false;
        m_ThunderView.gameObject.SetActive(false);
        CameraFly.SetActive(true);
        // Waits the clip length, then raises FlyFinishedEvent; started by name so CloseFly can
        // stop it by the same name.
        StartCoroutine("CloseFlyCR", CameraFly.animation.clip.length);
    }

    private IEnumerator CloseFlyCR(float delay) {
        yield return new WaitForSeconds(delay);
        FlyFinishedEvent();
    }

    public void CloseFly() {
        // Does nothing unless the fly object is active; otherwise cancels the pending finish event
        // and brings the thunder view back.
        if (CameraFly.activeSelf) {
            StopCoroutine("CloseFlyCR");
            CameraFly.SetActive(false);
            m_ThunderView.gameObject.SetActive(true);
        }
    }

    public float FlyAnimDuration() {
        return CameraFly.animation.clip.length;
    }

    public void ShowReward(RewardController reward) {
        m_AdventureCamera.enabled = false;
        m_ThunderView.gameObject.SetActive(false);
        m_RewardCamDict[reward.LinkedAchievement].gameObject.SetActive(true);
    }

    public void HideReward(RewardController reward) {
        m_RewardCamDict[reward.LinkedAchievement].gameObject.SetActive(false);
        m_ThunderView.gameObject.SetActive(true);
    }

    public void ShowRewardGroup(TH_TapItem item) {
        m_AdventureCamera.enabled = false;
        m_RewardGroupCamDict[item].gameObject.SetActive(true);
        m_ThunderView.gameObject.SetActive(false);
    }

    public void HideRewardGroup(TH_TapItem item) {
        m_RewardGroupCamDict[item].gameObject.SetActive(false);
        m_ThunderView.gameObject.SetActive(true);
    }

    public void StartConversation(Camera cam) {
        m_AdventureCamera.enabled = false;
        m_ThunderView.gameObject.SetActive(false);
        cam.gameObject.SetActive(true);
    }

    public void EndConversation(Camera cam) {
        cam.gameObject.SetActive(false);
        m_ThunderView.gameObject.SetActive(true);
    }

    private IEnumerator CallAfterDelayCr(float delay, System.Action action) {
        yield return new WaitForSeconds(delay);
        action();
    }
}
