/*
 * Debug menu drawn with immediate-mode GUI. Awake either loads ForwardLevelName at once or polls
 * until DataController reports ready, then moves from Waiting, which draws nothing, to Main. OnGUI
 * dispatches on m_CurrentScreen at every GUI event, and the Main, Accounts, NewAccount and Stats
 * views change that field from their buttons. Main and Stats share one scroll position.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    private enum MenuScreen { Waiting, Main, Accounts, NewAccount, Stats }

    public string ForwardLevelName;
    private MenuScreen m_CurrentScreen;

    private int m_NewAccountIndex = -1;
    private string m_NewAccountName = string.Empty;
    private Vector2 m_ScrollPosition = Vector2.zero;

    #region Unity Methods
    void Awake()
    {
        // Any non-empty name skips the menu entirely; only an empty string keeps it.
        if( ForwardLevelName != string.Empty ) {
            Application.LoadLevel( ForwardLevelName );

        } else {
            ReadyLoop();
        }
    }

    private void ReadyLoop()
    {
        // Rechecks every 0.5 seconds through WaitManager. Until then the screen stays Waiting, its
        // default as the enum's first value.
        if( DataController.Instance.IsReady == false ) {
            WaitManager.Instance.WaitAndCall( 0.5f, () => { ReadyLoop(); } );
        } else {
            m_CurrentScreen = MenuScreen.Main;
        }
    }
        
    public void Start()
    {
        
    }

    public void OnGUI()
    {
        switch ( m_CurrentScreen ) {
            case MenuScreen.Main: DrawMain(); break;
            case MenuScreen.Accounts: DrawAccounts(); break;
            case MenuScreen.NewAccount: DrawNewAccount(); break;
            case MenuScreen.Stats: DrawStats(); break;
        }

    }

    #endregion Unity Methods
    #region Methods
    private void DrawMain()
    {
        // Draws nothing while GameData is null.
        if( DataController.Instance.GameData == null ) {
            return;
        }

        GUI.Label( Utils.RectCentered( 400, 40, -1, 10 ), DataController.Instance.GameData.AccountGlobalController.AccountName );
        GUI.Label( Utils.RectCentered( 400, 40, -1, 30 ), DataController.Instance.GameData.AccountGlobalController.Gears().ToString( "000" ) );

        // Right-hand buttons step down 40 pixels from y 10, giving 10, 50, 90 and 130; UnlockAll
        // sits on the left at the last row.
        float y = 10f;
        if( GUI.Button( new Rect( Screen.width - 120, y, 100, 30 ), "Accounts" ) ) {
            m_CurrentScreen = MenuScreen.Accounts;
        }
        y += 40f;
        if( GUI.Button( new Rect( Screen.width - 120, y, 100, 30 ), "Save" ) ) {
                DataController.Instance.GameData.SaveData();
        }
        y += 40f;
        if( GUI.Button( new Rect( Screen.width - 120, y, 100, 30 ), "Delete" ) ) {
                DataController.Instance.GameData.DeleteData();
        }
        y += 40f;
        if( GUI.Button( new Rect( Screen.width - 120, y, 100, 30 ), "Stats" ) ) {
            m_CurrentScreen = MenuScreen.Stats;
        }
        if( GUI.Button( new Rect( 20, y, 100, 30 ), "UnlockAll" ) ) {
            DataController.Instance.GameData.UnlockAllLevels();
        }

        // The content rect is twice the screen height, so long log output can be scrolled inside
        // the smaller view.
        Rect scrollRect = new Rect( 0, 0, Screen.width - 40, Screen.height * 2 );
        m_ScrollPosition = GUI.BeginScrollView( Utils.RectCentered( Screen.width - 10, (int)(Screen.height / 4) - 10, -1, (int)( Screen.height / 4 ) ), m_ScrollPosition, scrollRect );
        GUI.Label( scrollRect, DataController.Instance.LogOutput );
        GUI.EndScrollView();

        GUI.Box( Utils.RectCentered( Screen.width - 10, (int)(Screen.height / 2) - 10, -1, (int)( Screen.height / 2 ) ), "Quickstart" );

        float leftX = 20f;
        // Quickstart buttons start 20 pixels below mid-screen and step by 45; on an 800-pixel-high
        // screen they sit at 420, 465 and 510.
        float topY = (int)(Screen.height / 2) + 20f;
        float wButton = 200f;
        float hButton = 40f;
        float yPadding = 5f;

        if( GUI.Button ( new Rect( leftX, topY, wButton, hButton ), "Broken Engine" ) ) {
            Application.LoadLevel ( Scenes_Ench.BE_Menu.ToString() );
        }
        topY += yPadding + hButton;

        if( GUI.Button ( new Rect( leftX, topY, wButton, hButton ), "Garden" ) ) {
            Application.LoadLevel ( "test_garden" );
        }
		topY += yPadding + hButton;

		if( GUI.Button ( new Rect( leftX, topY, wButton, hButton ), "Chef" ) ) {
			Application.LoadLevel ( "CH_D1_01" );
		}
    }


    private void DrawAccounts()
    {
        // Each array slot is one account. A name gives a select button, while null gives an Add
        // button that records the slot index for the NewAccount screen. Rows are 50 pixels apart,
        // starting at y 20.
        string[] names = DataController.Instance.GameData.AccountGlobalController.AccountNames;

        float x = 20f;
        for( int i = 0; i < names.Length; i++ ) {
            float y = 20 + i * 50;

            if( names[i] != null ) {
                if( GUI.Button( new Rect( x, y, 200, 40 ), names[i] ) ) {
                    DataController.Instance.GameData.ActiveAccount = i;
                    m_CurrentScreen = MenuScreen.Main;
                }

                // Slot 0 gets no delete button, so the first account cannot be cleared from here.
                if( i > 0 ) {
                    if( GUI.Button( new Rect( x + 200, y, 40, 40 ), "X" ) ) {
                        DataController.Instance.GameData.ClearAccount( i );
                    }
                }
            } else {
                if( GUI.Button( new Rect( x, y, 200, 40 ), "Add" ) ) {
                    m_NewAccountIndex = i;
                    m_CurrentScreen = MenuScreen.NewAccount;
                }
            }
        }
    }


    private void DrawStats()
    {
        // Content twenty screens tall leaves room for the full GameData text. The scroll position
        // is the same field Main uses, so an offset carries over between the two views.
        Rect scrollRect = new Rect( 0, 0, Screen.width - 40, Screen.height * 20 );
        m_ScrollPosition = GUI.BeginScrollView( Utils.RectCentered( Screen.width - 10, Screen.height - 50, -1, 5 ), m_ScrollPosition, scrollRect );
        GUI.Label( scrollRect, DataController.Instance.GameData.ToString() );
        GUI.EndScrollView();

        if( GUI.Button( new Rect( Screen.width - 120, Screen.height - 40, 100, 30 ), "Back" ) ) {
            m_CurrentScreen = MenuScreen.Main;
        }
    }


    private void DrawNewAccount()
    {
        m_NewAccountName = GUI.TextField( Utils.RectCentered( 200, 30, -1, 10 ), m_NewAccountName );

        // Ok and Cancel are drawn only while the trimmed name is non-empty. Both reset the name
        // and slot index, so the next visit starts blank.
        if( m_NewAccountName.Trim() != string.Empty ) {
            if( GUI.Button( new Rect( 20, 60, 200, 40 ), "Ok" ) ) {
                // Ok writes to the slot chosen on the Accounts screen, then returns to Main rather
                // than to Accounts.
                DataController.Instance.GameData.CreateAccount( m_NewAccountIndex, m_NewAccountName );
                m_CurrentScreen = MenuScreen.Main;
                m_NewAccountName = string.Empty;
                m_NewAccountIndex = -1;
            }

            if( GUI.Button( new Rect( 220, 60, 200, 40 ), "Cancel" ) ) {
                m_CurrentScreen = MenuScreen.Accounts;
                m_NewAccountName = string.Empty;
                m_NewAccountIndex = -1;
            }
        }
    }
    #endregion Methods
}
