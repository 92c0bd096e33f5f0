/*
 * Global delegate signatures for a named pickup at a position, recipe-completion flags, float
 * interpolation, and collision or trigger callbacks with a sender.
 */
using UnityEngine;
using static Norlera.Model.Chef;

public delegate void ActionPickup(string name, Vector3 pos);
public delegate void FinishedRecipeAction(bool finished, bool comboFinish, bool allGold);
public delegate float LerpAction(float start, float end, float value);
public delegate void OnCollisionHandler(object sender, Collision collision);
public delegate void OnTriggerHandler(object sender, Collider collider);
