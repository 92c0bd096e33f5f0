/*
 * Level-select screen behind a text password. The level buttons and the reset button stay hidden
 * until the typed input matches. The static passwordOk flag outlives scene loads, so coming back
 * to this scene goes straight to the menu. Each level button hides the listed objects, shows the
 * loading indicator and loads its scene.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class GardenGUI : MonoBehaviour {

    public UIInput InputPassword;
    
    public GameObject[] GameButtons;

    public Transform GrpPwd;

    public GameObject Loading;

    public GameObject[] HideOnLoad;

    public GameObject ResetButton;

    public static bool passwordOk = false;

    void Awake()
    {
        ResetButton.GetComponentInChildren<UIButtonEvent>().OnClickEvent += ResetData;
        ResetButton.SetActive(false);
        foreach (GameObject btn in GameButtons)
        {
            // Read into a local inside the loop so each click handler captures its own scene name.
            string levelToLoad = btn.GetComponentInChildren<Garden_BtnStart>().LevelToLoad;
            btn.GetComponentInChildren<UIButtonEvent>().OnClickEvent += () =>
            {
                foreach (var b in HideOnLoad)
                {
                    b.SetActive(false);
                }
                Loading.SetActive(true);
                StartCoroutine(LoadLevelCR(levelToLoad));
            };
            btn.SetActive(false);
        }
    }

    IEnumerator LoadLevelCR(string levelName)
    {
        // Waiting two frame ends lets the loading indicator draw before the synchronous level load
        // blocks.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Application.LoadLevel(levelName);
    }

	void Start () {

        Loading.SetActive(false);

	    if(passwordOk)
        {
            EnterMenu();
            return;
        }


        InputPassword.onSubmit = (string inputString) =>
        {
            // Surrounding spaces and letter case are ignored. The submit handler is only attached
            // while the password is still unaccepted.
            if (inputString.Trim().ToLower() == "changeme")
            {
                passwordOk = true;
                EnterMenu();
            }
        };
	}

    void EnterMenu()
    {
        GrpPwd.gameObject.SetActive(false);
        ResetButton.SetActive(true);
        foreach (GameObject btn in GameButtons)
        {
            btn.SetActive(true);
        }
    }

    void ResetData()
    {
        // Wipes the saved game data through DataController.
        DataController.Instance.GameData.DeleteData();
    }
}
