/*
 * Hides the pause, victory and calibrate screens at start, and ShowCalibrate swaps the pause
 * screen for calibration; the intro screen is left as it is.
 */
using UnityEngine;

public class ST_UIScreens : MonoBehaviour 
{
    public ST_UIPaused PauseScreen;
    public ST_UIVictory VictoryScreen;
    public GameObject IntroScreen;
    public ST_UICalibrate CalibrateScreen;

	// Use this for initialization
	void Start () 
    {
        this.PauseScreen.gameObject.SetActive(false);
        this.VictoryScreen.gameObject.SetActive(false);
        this.CalibrateScreen.gameObject.SetActive(false);
	}

    public void ShowCalibrate()
    {
        this.PauseScreen.gameObject.SetActive(false);
        this.CalibrateScreen.gameObject.SetActive(true);
    }
}
