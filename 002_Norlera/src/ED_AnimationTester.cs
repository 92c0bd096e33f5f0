/*
 * Plays animations from the keyboard: each frame, pressing digit key i cross-fades to the AnimType
 * with value i over one second, so keys 0 to 9 cover the ten types.
 */
using UnityEngine;

public class ED_AnimationTester : MonoBehaviour
{
	private ED_Animations m_Animations;
	
	private void Awake()
	{
		m_Animations = GetComponent<ED_Animations>();
	}

	private void Update()
	{
		int numAnimations = System.Enum.GetValues(typeof(ED_Animations.AnimType)).Length;

		for(int i = 0; i < numAnimations; i++)
		{
			if(Input.GetKeyDown(i.ToString()))
			{
				m_Animations.PlayAnimation((ED_Animations.AnimType)i, 1f);
			}
		}
	}
}
