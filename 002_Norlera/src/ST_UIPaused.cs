/*
 * Relays clicks on the continue, retry, exit and calibrate buttons as four matching events. Each
 * event starts with an empty delegate so it can be raised without subscribers. The audio and music
 * toggles are only held as references here.
 */
using UnityEngine;
using System;

public class ST_UIPaused : MonoBehaviour 
{
    public GameObject BtnContinue;
    public GameObject BtnRetry;
    public GameObject BtnExit;
    public GameObject BtnCalibrate;
    public UIAudioToggle AudioToggle;
    public UIMusicToggle MusicToggle;
    
    public event Action BtnContinueEvent = delegate(){};
    public event Action BtnRetryEvent = delegate(){};
    public event Action BtnExitEvent = delegate(){};
    public event Action BtnCalibrateEvent = delegate(){};

    private void Awake()
    {
        // Each button object must carry a UIButtonEvent component.
        BtnContinue.GetComponent<UIButtonEvent>().OnClickEvent += delegate()
        {
           BtnContinueEvent(); 
        };
        BtnRetry.GetComponent<UIButtonEvent>().OnClickEvent += delegate()
        {
           BtnRetryEvent(); 
        };
        BtnExit.GetComponent<UIButtonEvent>().OnClickEvent += delegate()
        {
           BtnExitEvent(); 
        };
        BtnCalibrate.GetComponent<UIButtonEvent>().OnClickEvent += delegate()
        {
            BtnCalibrateEvent();
        };
    }
}
