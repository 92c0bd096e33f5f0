/*
 * Places markers at the screen edges. Awake builds a rectangle inset 40 pixels from each screen
 * border, stored relative to the camera, and a pool of five marker objects. Each
 * MoveToIntersection call draws a line from the camera's X/Y toward a target and puts the next
 * marker where that line meets the nearest rectangle edge. Finish hides the markers unused since
 * the last Finish and rewinds the pool, and a level reset hides them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class ED_Hotspot : MonoBehaviour
{
	private const int BorderOffset = 40;

	public struct Line
	{
		public Vector3 StartPoint;
		public Vector3 Vector;

		public Line(Vector3 startPoint, Vector3 vector)
		{
			StartPoint = startPoint;
			Vector = vector;
		}
	}

	private Camera m_Camera;
	private Vector3 m_Intersection;

	private List<Line> m_Lines;
	private List<GameObject> m_Hotspots;

	private int m_HotspotIndex;

	private void Awake()
	{
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;

		m_Lines = new List<Line>();

		// Craete a box around the camera
		m_Camera = Camera.main;
		var botLeft = m_Camera.ScreenToWorldPoint(new Vector3(BorderOffset, BorderOffset, 0));
		var topRight = m_Camera.ScreenToWorldPoint(new Vector3(m_Camera.pixelWidth - BorderOffset, 
															   m_Camera.pixelHeight - BorderOffset, 0));
		var diff = topRight - botLeft;
		diff = new Vector3(diff.x, diff.y, 0);

		// Edges are relative to the camera centre: with diff (20, 12) the corners are (-10, -6)
		// and (10, 6), bottom and left start at the lower-left corner, and right and top start at
		// the upper-right.
		m_Lines.Add(new Line(-diff / 2f, new Vector3(diff.x, 0, 0)));
		m_Lines.Add(new Line(-diff / 2f, new Vector3(0, diff.y, 0)));
		m_Lines.Add(new Line(diff / 2f, new Vector3(0, -diff.y, 0)));
		m_Lines.Add(new Line(diff / 2f, new Vector3(-diff.x, 0, 0)));

		// Pool Hotspots
		m_Hotspots = new List<GameObject>();
		var first = transform.GetChild(0).gameObject;
		m_Hotspots.Add(first);
		float startZ = -1.6f;
		// The first child plus four clones makes five markers, so at most five MoveToIntersection
		// calls may come between Finish calls; the clones sit at local Z -1.6 down to -1.9 in 0.1
		// steps.
		for(int i = 0; i < 4; ++i)
		{
			var n = (GameObject)Instantiate(first);
			n.transform.parent = transform;
			n.transform.SetLocalZ(startZ);
			m_Hotspots.Add(n);
			startZ -= 0.1f;
		}
	}

	public void MoveToIntersection(Vector3 target)
	{
		// Figure out the intersection point
		Vector3 intersection;
		if(GetIntersection(target, out intersection))
		{
			// Move the index hotspot
			m_Hotspots[m_HotspotIndex].renderer.enabled = true;
			m_Hotspots[m_HotspotIndex].transform.position = new Vector3(intersection.x, intersection.y, 
																		m_Hotspots[m_HotspotIndex].transform.position.z);
			++m_HotspotIndex;
		}
	}

	public void Finish()
	{
		for(int i = m_HotspotIndex; i < m_Hotspots.Count; ++i)
		{
			m_Hotspots[i].renderer.enabled = false;
		}
		m_HotspotIndex = 0;
	}

	private bool GetIntersection(Vector3 target, out Vector3 intersection)
	{
		intersection = Vector3.zero;

		Vector3 origin = m_Camera.transform.position;
		origin = new Vector3(origin.x, origin.y, 0);

		target = new Vector3(target.x, target.y, 0);
		Vector3 ray = target - origin;

		Vector3 tempIn = Vector3.zero;

		bool foundIntersection = false;

		// Each edge is offset by the current camera position, so the box moves with the camera; of
		// all edges reported as intersecting, the one nearest the camera wins.
		for(int i = 0; i < m_Lines.Count; ++i)
		{
			if(MathHelper.LineLineIntersection(out tempIn, origin, ray, m_Lines[i].StartPoint + origin, m_Lines[i].Vector))
			{
				if(!foundIntersection)
				{
					foundIntersection = true;
					intersection = tempIn;
				}
				else if(Vector3.Distance(origin, tempIn) < Vector3.Distance(origin, intersection))
				{
					intersection = tempIn;
				}
			}
		}

		return foundIntersection;
	}

	private void ResetLevelHandler()
	{
		for(int i = 0; i < m_Hotspots.Count; ++i)
		{
			m_Hotspots[i].renderer.enabled = false;
		}
		m_HotspotIndex = 0;
	}
}
