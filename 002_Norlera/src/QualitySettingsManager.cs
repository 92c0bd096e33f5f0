/*
 * Applies quality settings at Awake: sync on every vertical blank and anti-aliasing off. Awake
 * builds its QualitySettingsData in code and passes it to ApplySettings.
 */
using System;

using UnityEngine;





[Serializable]
public class QualitySettingsDeviceExceptionData
{
    public string                      DeviceId;
    public QualitySettingsData          Data;
}


[Serializable]
public class QualitySettingsData
{
    public AAFilteringOptions           AA;

    public VSyncOptions                 VSync = VSyncOptions.EveryVBlank;
    public int                          VSyncOffTargetFrameRate = -1;
}


/// <summary>
/// Handles the setting up of quality settings
/// </summary>
public class QualitySettingsManager : MonoBehaviour
{
    private void Awake()
    {
        QualitySettingsData data = new QualitySettingsData();
        data.VSync = VSyncOptions.EveryVBlank;
        data.AA = AAFilteringOptions.Off;

        ApplySettings( data );
    }


    private void ApplySettings( QualitySettingsData data )
    {        
        // The enums are cast straight to int, so VSyncOptions and AAFilteringOptions must hold the
        // numbers Unity expects. The target frame rate is set only when VSync is Off, where -1
        // leaves the platform default.
        QualitySettings.vSyncCount = (int)data.VSync;
        if( data.VSync == VSyncOptions.Off ) {
            Application.targetFrameRate = data.VSyncOffTargetFrameRate;
        }
        QualitySettings.antiAliasing = (int)data.AA;
    }
}
