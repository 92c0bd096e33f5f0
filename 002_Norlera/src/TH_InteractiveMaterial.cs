/*
 * Highlights an object by swapping one material slot on its renderers from BaseMat to RimMat and
 * tweening RimMat's _OutlineColor. The range and pause events of the required interactive item
 * drive it. Every change goes through UpdateRim, which combines the rim state, the pause state and
 * a force-show flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TH_InteractiveItem))]
public class TH_InteractiveMaterial : MonoBehaviour {

	public int MaterialSlot;
	public List<Renderer> Renderers;

	public Material RimMat;
	public Material BaseMat;

	public Color BaseOutlineColor;
	public Color TargetOutlineColor;

	public Color OutlineColor {
		get {
			return RimMat.GetColor("_OutlineColor");
		}
		set {
			RimMat.SetColor("_OutlineColor", value);
		}
	}

	private TH_InteractiveItem m_InteractiveItem;

	private bool m_RimEnabled;
	private bool m_RimPaused;
	private bool m_ForceShow;

	void Awake () 
	{
		m_RimEnabled = false;
		m_RimPaused = false;

		m_InteractiveItem = GetComponent<TH_InteractiveItem>();

		//Get all Renderers if empty
		if(Renderers.Count == 0) {
			// Only this object's own renderers are taken, not those of its children.
			Renderers.AddRange(GetComponents<Renderer>());
		}
		//Get first slot material from first renderer if base material is not set
		if(BaseMat == null) {
			// Renderers must hold at least one entry here, and MaterialSlot must be a valid index
			// into the first renderer's materials.
			BaseMat = Renderers[0].sharedMaterials[MaterialSlot];
		}

		if(RimMat == null) {
			RimMat = BaseMat;
		}
	}

	void Start() {
		if(!enabled) {
			return;
		}

		m_InteractiveItem.InRangeEvent += InRangeHandler;
		m_InteractiveItem.OutOfRangeEvent += OutOfRangeHandler;
		m_InteractiveItem.PauseHighlightEvent += PauseHighlightHandler;
		m_InteractiveItem.UnPauseHighlightEvent += UnPauseHighlightHandler;

		OutlineColor = BaseOutlineColor;

		UpdateBaseMat();
	}

	//do this when you want to change Base Mat, otherwise it will reset to the mat that was set in start.
	public void UpdateBaseMat() {
		SetMaterial(BaseMat);
	}

	//do this if you want Non-listed renderers on the object to be turned off when the object is interactable
	public void SetNonListedRenderers(bool visible) {
		var ren = new List<Renderer>();
		ren.AddRange(GetComponents<Renderer>());
		ren.AddRange(GetComponentsInChildren<Renderer>());

		foreach(var r in ren) {
			if(!Renderers.Contains(r)) {
				r.enabled = visible;
			}
		}
	}

	public void SetForceShowEnabled(bool force) {
		m_ForceShow = force;
		UpdateRim();
	}

	void OnDestroy () {
		Go.killAllTweensWithTarget(this);

		if(!enabled) {
			return;
		}

		if(Renderers != null) {
			SetMaterial(BaseMat);
		}

		OutlineColor = BaseOutlineColor;
	}

	private void InRangeHandler(TH_Tappable tappable) {
		SetRimEnabled(true);
	}

	private void OutOfRangeHandler(TH_Tappable tappable) {
		SetRimEnabled(false);
	}
	
	private void PauseHighlightHandler(TH_Tappable tappable) {
		m_RimPaused = true;
		UpdateRim();
	}

	private void UnPauseHighlightHandler(TH_Tappable tappable) {
		m_RimPaused = false;
		UpdateRim();
	}

	private void SetRimEnabled(bool rimEnabled) {
		// While paused, the new state is only recorded; the unpause handler applies it through
		// UpdateRim.
		bool updateRim = !m_RimPaused && m_RimEnabled != rimEnabled;
		m_RimEnabled = rimEnabled;
		if(updateRim)
			UpdateRim();
	}

	private void UpdateRim() {
		// Killing running tweens first stops a pending fade-out from swapping back to BaseMat on
		// completion after the rim has been shown.
		Go.killAllTweensWithTarget(this);
		if((!m_RimPaused && m_RimEnabled) || m_ForceShow) {
			SetMaterial(RimMat);
			// The tween drives the OutlineColor property on this component by name, so renaming
			// that property breaks the fade.
			Go.to(this, 0.5f, new GoTweenConfig().colorProp("OutlineColor", TargetOutlineColor));
		}
		else {
			Go.to(this, 0.3f, new GoTweenConfig().colorProp("OutlineColor", BaseOutlineColor).onComplete((AbstractGoTween obj) => {
					SetMaterial(BaseMat);
				}));
		}
	}

	private void SetMaterial(Material mat) {
		// The first renderer's material array is used for every renderer, so each listed renderer
		// ends up with that renderer's full set of materials, not just the one slot changed.
		var newMats = Renderers[0].sharedMaterials;
		newMats[MaterialSlot] = mat;

		foreach(var r in Renderers) {
			r.sharedMaterials = newMats;
		}
	}

	void OnEnable() {
	}

	void OnDisable() {
	}
}
