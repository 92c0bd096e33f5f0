/// <summary>
/// Mission states from Waiting to Finished, plus summary outcomes of mission progress.
/// </summary>
public enum MissionStatus
{
    Waiting,
    Unlocked,
    Active,
    Finished
}

public enum MissionProgress
{
    FirstMission,
    NewMission,
    NoMissions,
    MissionActive,
    AllComplete
}
