/*
 * Swaps this object's renderer between the material it started with and AlternativeMaterial,
 * tracking which one is shown in Changed.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/MaterialToggle")]
public class BE_MaterialToggle : MonoBehaviour
{
	public Material AlternativeMaterial;

	private Material m_OriginalMaterial;
	private bool m_Changed;

	public bool Changed
	{
		get
		{
			return m_Changed;
		}
		private set
		{
			m_Changed = value;
		}
	}

	void Awake()
	{
		// Cached once, so the original can be restored after any number of swaps.
		m_OriginalMaterial = renderer.material;
	}

	public void ToggleMaterial()
	{
		// Without an alternative the toggle does nothing and Changed keeps its value.
		if ( ! AlternativeMaterial)
			return;

		Changed = !Changed;

		if (Changed)
		{
			renderer.material = AlternativeMaterial;
		}
		else
		{
			renderer.material = m_OriginalMaterial;
		}
	}
	
	public void SetToAlternative()
	{
		if (!Changed && AlternativeMaterial)
		{
			Changed = true;
			renderer.material = AlternativeMaterial;
		}
		
	}

	public void SetToOriginal()
	{
		if (Changed && AlternativeMaterial)
		{
			Changed = false;
			renderer.material = m_OriginalMaterial;
		}
		
	}
}
