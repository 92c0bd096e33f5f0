/*
 * Turns finger gestures into scene actions. A finger down raycasts at its scene position, tapping
 * Tappable colliders and starting presses on Pressable ones, and a finger up ends the presses that
 * finger began. A drag spawns a pooled trampoline, moves it with the finger and releases it at
 * drag end. Trampolines sit in a newest-first list capped at MaxTrampolines, and a per-finger
 * array links each dragging finger to its trampoline.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CH_InputManager : MonoBehaviour
{
	public CH_Trampoline.TrampolineType SpawnTrampolineType;
	
	public int MaxFingers = 2;
	public int MaxTrampolines = 2;
	
	
	/// <summary>
	/// Indexed by finger and sized MaxFingers in Awake; a slot is null when that finger is not
	/// dragging a trampoline.
	/// </summary>
	private CH_Trampoline[] m_ActiveTrampolineFingers;
	private LinkedList<CH_Trampoline> m_TrampolineLinkedList;
	private List<CH_Pressable> m_PressedItems;
	/// <summary>
	/// Runs parallel to m_PressedItems: each entry is the finger that pressed the item at the same
	/// index.
	/// </summary>
	private List<int> m_PressedFingers;
	public event Action<CH_Trampoline> CreatedTrampolineEvent;
	public event Action DestroyedTrampolineEvent;
	
	private void Awake()
	{
		m_ActiveTrampolineFingers = new CH_Trampoline[MaxFingers];
		m_TrampolineLinkedList = new LinkedList<CH_Trampoline>();
		m_PressedItems = new List<CH_Pressable>();
		m_PressedFingers = new List<int>();
	}
	private void OnDestroy()
	{
		CreatedTrampolineEvent = null;
		DestroyedTrampolineEvent = null;
	}
	
	private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{	
		// Device coordinates are scaled into scene units before raycasting and before being handed
		// to tap and press targets.
		fingerPos *= CH_ScaleInfo.DeviceToScene;	
		RaycastHit[] hits = RaycastAllFromScenePos(fingerPos);
		foreach (RaycastHit rh in hits)
		{
			switch (rh.collider.tag)
			{
			case "Tappable":
				rh.collider.GetComponent<CH_Tappable>().InvokeTap(fingerPos);
				break;
			case "Pressable":
				CH_Pressable pressedObj = rh.collider.GetComponent<CH_Pressable>();
				pressedObj.InvokePressStart(fingerPos, fingerIndex);
				m_PressedItems.Add(pressedObj);
				m_PressedFingers.Add(fingerIndex);
				break;
			}
		}
	}
	private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		// Items pressed by this finger are told and dropped; destroyed items are dropped too.
		for (int i = m_PressedItems.Count - 1; i >= 0; i--)
		{
			CH_Pressable item = m_PressedItems[i];
			bool destroyed = item == null;
			if (!destroyed && m_PressedFingers[i] != fingerIndex)
				continue;
			// Both lists lose the same index to stay aligned, and walking from the end keeps
			// unvisited indices valid after RemoveAt.
			m_PressedItems.RemoveAt(i);
			m_PressedFingers.RemoveAt(i);
			if (!destroyed)
				item.InvokePressEnd(fingerIndex);
		}
	}
	
	private void OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		// Fingers past the array size get no trampoline, and their move and end calls return early
		// too.
		if (fingerIndex >= MaxFingers)
			return;
			
		fingerPos *= CH_ScaleInfo.DeviceToScene;	
		startPos *= CH_ScaleInfo.DeviceToScene;
		
		RaycastHit[] hits = RaycastAllFromScenePos(startPos);
		
		//Do not spawn over No Trampoline
		bool noTrampoline = false;
		foreach (RaycastHit rh in hits)
		{
			switch (rh.collider.tag)
			{
			case "CH_NoTrampoline":
			{
				noTrampoline = true;
				break;
			}
			}
		}
		if (noTrampoline)
			return;
		
		//Create Trampolines
		GameObject go = CH_PoolManager.Instance.Fetch(CH_PoolManager.CH_PoolElement.Trampoline);
		CH_Trampoline trampoline = go.GetComponent<CH_Trampoline>();
		// The newest goes first, so Last is the oldest: with MaxTrampolines 2, a third drag makes
		// the count 3 and the oldest is told to Kill.
		m_TrampolineLinkedList.AddFirst(trampoline);
		
		// The list shrinks only through this handler, which then raises DestroyedTrampolineEvent.
		trampoline.RemoveEvent += () => 
		{ 
			m_TrampolineLinkedList.Remove(trampoline);
			DestroyedTrampolineEvent.Invoke();
		};
		
		trampoline.StartDrag(startPos, SpawnTrampolineType);
		trampoline.Moved(fingerPos);
	
		m_ActiveTrampolineFingers[fingerIndex] = trampoline;
	
		//Remove excessive trampolines
		if (m_TrampolineLinkedList.Count > MaxTrampolines)
			m_TrampolineLinkedList.Last.Value.Kill();
	}
	private void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (fingerIndex >= MaxFingers || m_ActiveTrampolineFingers[fingerIndex] == null)
			return;
		
			
		fingerPos *= CH_ScaleInfo.DeviceToScene;
		m_ActiveTrampolineFingers[fingerIndex].Moved(fingerPos);	
	}
	private void OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (fingerIndex >= MaxFingers || m_ActiveTrampolineFingers[fingerIndex] == null)
			return;
		
		fingerPos *= CH_ScaleInfo.DeviceToScene;
		CH_Trampoline trampoline = m_ActiveTrampolineFingers[fingerIndex];
		m_ActiveTrampolineFingers[fingerIndex] = null;
		
		// The finger slot is already cleared; only a true result from Release raises
		// CreatedTrampolineEvent.
		bool success = trampoline.Release();
		if (success)
			CreatedTrampolineEvent(trampoline);
	}
	
	private void OnEnable()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;
		FingerGestures.OnFingerDragBegin += OnFingerDragBegin;
		FingerGestures.OnFingerDragMove += OnFingerDragMove;
		FingerGestures.OnFingerDragEnd += OnFingerDragEnd;
	}
	private void OnDisable()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;
		FingerGestures.OnFingerDragBegin -= OnFingerDragBegin;
		FingerGestures.OnFingerDragMove -= OnFingerDragMove;
		FingerGestures.OnFingerDragEnd -= OnFingerDragEnd;
	}
	
	private RaycastHit[] RaycastAllFromScenePos(Vector2 scenePos)
	{
		// 256 is bit 8, so only colliders on layer 8 are hit; the ray starts at z -5 and runs 5
		// units along +z, reaching colliders between z -5 and 0.
		const int layerMask = 256;
		Vector3 worldInitialPos = (Vector3)CH_ScaleInfo.LBSceneToWorld(scenePos);
		worldInitialPos = new Vector3(worldInitialPos.x, worldInitialPos.y, -5);
		return Physics.RaycastAll(worldInitialPos, new Vector3(0,0,1), 5, layerMask);
	}
}
