using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The garden_menu driver. It opens the screens (one shown at a time, BtnBack returns to the
/// previous one), runs the profile list (select, create and rename through the name screen, clear)
/// and the settings (sound, music, language), and LoadLevel enters the game at the active account's
/// current room.
/// </summary>
public class GL_UIMainMenu : MonoBehaviour
{
	#region Attributes
	public GL_UIScrnWelcome ScrnWelcome;
	public GL_UIScreen ScrnAccounts;
	public GL_UIScreen ScrnName;
	public GL_UIScrnSettings ScrnSettings;
	public GL_UIScreen ScrnLanguage;
	public GL_UIScrnTrailer ScrnTrailer;

	public GL_UIAccountList AccountList;
	public GL_UILanguageList LanguageList;
	public UIInput InputName;
	public UIAudioToggle AudioToggle;
	public UIMusicToggle MusicToggle;

	public UIButtonEvent BtnPlay;
	public UIButtonEvent BtnSettings;
	public UIButtonEvent BtnTrailer;
	public UIButtonEvent BtnClear;
	public UIButtonEvent BtnBack;

	public string TrailerUrl;

	List<GL_UIScreen> m_Stack = new List<GL_UIScreen>();
	int m_EditSlot = -1;
	bool m_IsNewAccount;
	#endregion

	GameDataController GameData { get { return DataController.Instance.GameData; } }

	#region Mono
	void Awake ()
	{
		AccountList.CreateAccountEvent += CreateAccountHandler;
		AccountList.EditAccountEvent += EditAccountHandler;
		AccountList.SelectAccountEvent += SelectAccountHandler;
		LanguageList.LanguageSelectedEvent += Back;
		InputName.onSubmit = NameSubmitHandler;

		ScrnWelcome.BtnWelcome.OnClickEvent += () => Open(ScrnAccounts);
		ScrnSettings.BtnLanguage.OnClickEvent += () => Open(ScrnLanguage);
		ScrnTrailer.BtnShowTrailer.OnClickEvent += () => Application.OpenURL(TrailerUrl);
		BtnPlay.OnClickEvent += LoadLevel;
		BtnSettings.OnClickEvent += () => Open(ScrnSettings.UIScreen);
		BtnTrailer.OnClickEvent += () => Open(ScrnTrailer.UIScreen);
		BtnClear.OnClickEvent += ClearAccountHandler;
		BtnBack.OnClickEvent += Back;

		AudioToggle.MuteAudioEvent += () => { AudioListener.volume = 0f; };
		AudioToggle.UnmuteAudioEvent += () => { AudioListener.volume = 1f; };
		MusicToggle.MuteMusicEvent += () => { if (MenuAudioManager.Instance) MenuAudioManager.Instance.Music.AS.Stop(); };
		MusicToggle.UnmuteMusicEvent += () => { if (MenuAudioManager.Instance) MenuAudioManager.Instance.Music.AS.Play(); };
	}

	void Start ()
	{
		if (AudioPreferences.Instance.MusicEnabled && MenuAudioManager.Instance)
			MenuAudioManager.Instance.Music.AS.Play();

		foreach (GL_UIScreen s in new GL_UIScreen[] { ScrnAccounts, ScrnName, ScrnSettings.UIScreen, ScrnLanguage, ScrnTrailer.UIScreen })
			s.Hide();
		Open(ScrnWelcome.UIScreen);
	}
	#endregion

	#region Screens
	void Open (GL_UIScreen screen)
	{
		if (m_Stack.Count > 0) m_Stack[m_Stack.Count - 1].Hide();
		m_Stack.Add(screen);
		screen.Show();
		UpdateButtons();
	}

	/// <summary>Hides the top screen and shows the one below it; the first screen stays.</summary>
	public void Back ()
	{
		if (m_Stack.Count < 2) return;
		m_Stack[m_Stack.Count - 1].Hide();
		m_Stack.RemoveAt(m_Stack.Count - 1);
		m_Stack[m_Stack.Count - 1].Show();
		UpdateButtons();
	}

	void UpdateButtons ()
	{
		AccountList.UpdateEntries();
		BtnPlay.enabled = GameData.ActiveAccount >= 0;
	}
	#endregion

	#region Accounts
	void SelectAccountHandler (int index)
	{
		GameData.SwitchAccount(index);
		GameData.SaveData();
		UpdateButtons();
	}

	void CreateAccountHandler (int index)
	{
		m_EditSlot = index;
		m_IsNewAccount = true;
		BtnClear.gameObject.SetActive(false);
		Open(ScrnName);
	}

	void EditAccountHandler (int index)
	{
		m_EditSlot = index;
		m_IsNewAccount = false;
		BtnClear.gameObject.SetActive(true);
		Open(ScrnName);
	}

	/// <summary>A new name creates the account (made active and saved) or renames it; an empty one is ignored.</summary>
	void NameSubmitHandler (string input)
	{
		string name = input.Trim();
		if (m_EditSlot < 0 || name.Length == 0) return;

		if (m_IsNewAccount) GameData.CreateAccount(m_EditSlot, name);
		else
		{
			GameData.AccountGlobalController.SetAccountName(m_EditSlot, name);
			GameData.SaveData();
		}
		m_EditSlot = -1;
		Back();
	}

	void ClearAccountHandler ()
	{
		if (m_EditSlot < 0) return;
		GameData.ClearAccount(m_EditSlot);
		m_EditSlot = -1;
		Back();
	}
	#endregion

	/// <summary>Enters the game at the active account's current room, through the loading screen.</summary>
	public void LoadLevel ()
	{
		GL_Loading.Instance.LoadRoom(GameData.AccountGlobalController.RoomListController.CurrentRoom.Id);
	}
}
