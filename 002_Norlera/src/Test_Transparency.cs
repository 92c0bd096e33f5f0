/*
 * Each frame, copies Alpha into the material colour's alpha and keeps its RGB.
 */
using UnityEngine;

public class Test_Transparency : MonoBehaviour {
	public float Alpha = 1f;

	void Start () {
	}
	
	void Update () {
		Color col = renderer.material.color;
		renderer.material.color = new Color(col.r, col.g, col.b, Alpha);
	}
}
