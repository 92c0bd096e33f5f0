/*
 * Turns clicks on the apply and reset buttons into BtnApplyEvent and BtnResetEvent; both events
 * start with an empty delegate so they can fire without subscribers.
 */
using UnityEngine;
using System;

public class ST_UICalibrate : MonoBehaviour 
{
    public GameObject BtnApply;
    public GameObject BtnReset;
    public event Action BtnApplyEvent = delegate(){};
    public event Action BtnResetEvent = delegate(){};

    private void Awake()
    {
        BtnApply.GetComponent<UIButtonEvent>().OnClickEvent += delegate()
        {
            BtnApplyEvent();
        };
        BtnReset.GetComponent<UIButtonEvent>().OnClickEvent += delegate()
        {
            BtnResetEvent();
        };
    }
}
