/*
 * Runs the room map. Awake gathers every TH_UIMapRoom child, subscribes to its zoom events, caches
 * the choice buttons and starts the map hidden. When a room starts zooming in, every other room is
 * hidden. When the zoom completes, that room is remembered and the choice group appears, with
 * Enter and, except for the Hall, a Play button labelled with the room's game name. Enter and Play
 * pass the remembered room to TH_Controller.
 */
using UnityEngine;
using Norlera.Controller;

public class TH_UIMap : MonoBehaviour
{
	public const float AnimationDuration = 0.3f;
	public const float DisabledAlpha = 0.5f;
	private TH_UIMapRoom[] m_Rooms;
	private Transform m_GrpChoice;
	private UIButtonEvent m_BtnEnter;
	private UIButtonEvent m_BtnPlay;
	private RoomId m_ActiveRoom;
	private UILabel m_LblPlay;
	private GameObject m_GrpPlay;

	// Init
	private void Awake()
	{
		m_Rooms = GetComponentsInChildren<TH_UIMapRoom>();
		foreach(TH_UIMapRoom room in m_Rooms)
		{
			room.ZoomInStartEvent += ZoomInStartHandler;
			room.ZoomInCompleteEvent += ZoomInCompleteHandler;
		}
		m_GrpChoice = transform.FindChild("GrpChoice");
		m_BtnEnter = m_GrpChoice.FindChild("GrpEnter").GetComponentInChildren<UIButtonEvent>();
		m_GrpPlay = m_GrpChoice.FindChild("GrpPlay").gameObject;
		m_BtnPlay = m_GrpPlay.transform.GetComponentInChildren<UIButtonEvent>();
		m_LblPlay = m_GrpPlay.transform.GetComponentInChildren<UILabel>();
		m_BtnEnter.OnClickEvent += EnterRoomHandler;
		m_BtnPlay.OnClickEvent += PlayRoomHandler;

		m_GrpChoice.gameObject.SetActive(false);
		// The map deactivates itself at startup, which is why TH_UIManager.ShowMap activates the
		// object before calling Show.
		gameObject.SetActive(false);
	}

	// Public functions
	public void Show()
	{
		foreach(TH_UIMapRoom room in m_Rooms)
		{
			room.Show();
		}
	}

	public void Hide()
	{
		m_GrpChoice.gameObject.SetActive(false);
		foreach(TH_UIMapRoom room in m_Rooms)
		{
			room.Hide();
		}
	}

	// Private functions

	private void ZoomInStartHandler(RoomId roomId)
	{
		// Tell other rooms to zoom out
		foreach(TH_UIMapRoom room in m_Rooms)
		{
			if (room.Room != roomId)
			{
				room.Hide();
			}
		}
	}

	private void ZoomInCompleteHandler(RoomId roomId)
	{
		m_ActiveRoom = roomId;
		// GrpChoice only appears here, so Enter and Play can't be pressed before m_ActiveRoom has
		// been set by a finished zoom.
		m_GrpChoice.gameObject.SetActive(true);
		// The Hall offers Enter only. The Play group and its label are skipped for it.
		m_GrpPlay.SetActive(roomId != RoomId.Hall);
		if (roomId != RoomId.Hall)
		{
			m_LblPlay.text = Localization.instance.Get("TH_Map_Play") + " " + Localization.instance.Get (GetPlayName(roomId));
		}
	}

	/// <summary>
	/// Maps a room to the localization key for its game's name. A room without a case gets an empty
	/// key.
	/// </summary>
	private string GetPlayName(RoomId roomId)
	{
		switch (roomId)
		{
		case RoomId.Basement:
			return "ED_Name";
		case RoomId.Living:
			return "ST_Name";
		case RoomId.Kitchen:
			return "CH_Name";
		case RoomId.Garden:
			return "BE_Name";
		}
		return string.Empty;
	}

	private void EnterRoomHandler()
	{
		TH_Controller.Instance.LoadRoom(m_ActiveRoom);
	}

	private void PlayRoomHandler()
	{
        TH_Controller.Instance.LoadGame(m_ActiveRoom);
	}
}
