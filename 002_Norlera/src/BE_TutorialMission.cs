/*
 * Runs one tutorial mission. Enabling it puts Twiggy to sleep, zeroes the score and energy won,
 * refills energy, moves the goal line and shows the info panel and pickups. Disabling it hides the
 * pickups and stops any combo. Each frame while Twiggy is alive, the first drop below GoalY marks
 * the mission completed and judges it. Passing needs PickupScore to reach ScoreToPass, an engine
 * that is not broken, and PassRequirementMet; otherwise the tutorial manager is told the mission
 * failed.
 */
using UnityEngine;

public class BE_TutorialMission : MonoBehaviour 
{
    public Vector2 TwiggyStart;
    public float GoalY;
    public float StartEnergy = 100;
    public bool PassRequirementMet = true;
    public bool IsEvilGoal;
    public GameObject MissionInfo;
    public GameObject[] Pickups;
    public int ScoreToPass;
    public bool IsCompleted{ get; private set; }
    public bool ForcePosition;

    public event System.Action MissionCompleteEvent = delegate {};

    void Awake()
    {
        // Hides the info and pickups at load, so they appear only when OnEnable activates the
        // mission.
        MissionInfo.SetActive(false);
        foreach(GameObject pickup in Pickups)
            pickup.SetActive(false);
    }

    void OnDisable()
    {
        // Only missions that have pickups stop the pickup manager's combo.
        if(Pickups.Length > 0)
        {
            foreach(GameObject pickup in Pickups)
                pickup.SetActive(false);

            BE_PickupManager.Instance.StopCombo();
        }
    }

    void OnEnable()
    {
        BE_Twiggy.Instance.StartSleep();
        BE_UIManager.Instance.SetScore(0);
        BE_SessionDataLevel.EnergyMeter = StartEnergy;
        BE_SessionDataLevel.EnergyWon = 0;
        IsCompleted = false;
        BE_TutorialManager.Instance.MoveGoal(GoalY, IsEvilGoal);
        // Twiggy is moved to TwiggyStart only when ForcePosition is set; otherwise it keeps its
        // current position.
        if(ForcePosition)
            ResetPosition();
        
        MissionInfo.SetActive(true);
        foreach(GameObject pickup in Pickups)
            pickup.SetActive(true);
    }

    public void ResetPosition()
    {
        BE_Twiggy.Instance.SetPosition(TwiggyStart);
    }

    public void HideInfo()
    {
        MissionInfo.SetActive(false);
    }

    void Update()
    {
        if(BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.Dead)
        {
            // IsCompleted makes the result report once per enable, and OnEnable clears it again.
            if(BE_Twiggy.Instance.CS.position.y < GoalY && !IsCompleted)
            {
                IsCompleted = true;
                if(BE_SessionDataLevel.PickupScore >= ScoreToPass &&  BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.BrokenEngine && PassRequirementMet)
                {
                    // Subscribers to the event run before the manager handles completion.
                    MissionCompleteEvent.Invoke();
                    BE_TutorialManager.Instance.HandleMissionComplete();
                }
                else
                {
                    BE_TutorialManager.Instance.HandleMissionFailed();
                }
            }
        }
    }
}
