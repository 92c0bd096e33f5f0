/*
 * Applies time settings at Awake, chosen per device. The first DeviceExceptionData entry whose
 * DeviceId matches the device model regardless of case wins; otherwise DefaultData is used.
 */
using System;

using UnityEngine;





[Serializable]
public class TimeSettingsDeviceExceptionData
{
    public string                   DeviceId;
    public TimeSettingsData         Data;
}

[Serializable]
public class TimeSettingsData
{
    public float                    DefaultTimeScale = 1.0f;
    public float                    FixedTimestep = 0.02f;
    public float                    MaximumAllowedTimestep = 0.33333333333333f;
}


/// <summary>
/// Handles the setting up of time
/// </summary>
public class TimeManager : MonoBehaviour
{
    public TimeSettingsData         DefaultData;
    public TimeSettingsDeviceExceptionData[]
                                    DeviceExceptionData;


    private void Awake()
    {
        string deviceId = SystemInfo.deviceModel.ToUpper();
        TimeSettingsData data = DefaultData;
        foreach( TimeSettingsDeviceExceptionData devException in DeviceExceptionData ) {
            if( deviceId.Equals( devException.DeviceId.ToUpper() ) ) {
                data = devException.Data;
                break;
            }
        }
        
        ApplySettings( data );
    }


    private void ApplySettings( TimeSettingsData data )
    {
        // At timeScale 1, a FixedTimestep of 0.02 gives 50 physics steps per second.
        // MaximumAllowedTimestep caps the delta one slow frame can report, which bounds how many
        // fixed steps that frame catches up.
        Time.timeScale = data.DefaultTimeScale;
        Time.fixedDeltaTime = data.FixedTimestep;
        Time.maximumDeltaTime = data.MaximumAllowedTimestep;
    }
}
