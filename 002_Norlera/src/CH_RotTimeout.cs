using UnityEngine;

/// <summary>
/// Sits on an ingredient's detail object (e.g. fish): an ingredient left falling too long goes
/// rotten. CH_IngredientDetail enables it with the ingredient, which restarts the count.
/// </summary>
public class CH_RotTimeout : MonoBehaviour
{
	/// <summary>
	/// Seconds in the standard or golden state before the ingredient rots.
	/// </summary>
	public float Timeout = 8f;
	private float m_Elapsed;
	private CH_Ingredient m_Ingredient;

	private void OnEnable()
	{
		m_Elapsed = 0f;
		if (!m_Ingredient && transform.parent)
			m_Ingredient = transform.parent.GetComponent<CH_Ingredient>();
	}

	private void Update()
	{
		if (!m_Ingredient || !m_Ingredient.Initialized) { return; }
		CH_Ingredient.State state = m_Ingredient.CurrentState;
		// Only counts while falling free; in the pan or following, it keeps.
		if (state != CH_Ingredient.State.Standard && state != CH_Ingredient.State.Golden) { return; }
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed >= Timeout)
		{
			CH_AudioManager.Instance.TurnRottenSound.AS.Play();
			m_Ingredient.SetRotten();
			enabled = false;
		}
	}
}
