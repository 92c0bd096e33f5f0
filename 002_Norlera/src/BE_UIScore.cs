/*
 * Keeps an integer score and writes it into a label on every change. AddScore also starts the
 * scale bump on the same object. The Score setter, SetScore and RemoveScore update the text
 * without the bump.
 */
using UnityEngine;
using System;

[AddComponentMenu("Custom/BE/UI/Score")]
public class BE_UIScore : MonoBehaviour
{
	public UILabel Label;
	int m_Score;
	UIScaleBump m_UIScaleBump;
    Action m_UpdateHandler;

    //// PROPERTIES ////////////////////////////////////////////////////////////

	public int Score
	{
		get
		{
			return m_Score;
		}
		set
		{
			m_Score = value;
            SetLabel();
		}
	}
	
    //// METHODS ///////////////////////////////////////////////////////////////

    private void Awake()
    {
		m_UIScaleBump = GetComponent<UIScaleBump>();

        // The label is refreshed here so it shows the starting value before any change arrives.
        SetLabel();
    }

	public void AddScore(int amount = 1)
	{
		m_Score += amount;

        SetLabel();
        m_UIScaleBump.StartScaling();
	}

    /// <summary>
    /// Decrements with no floor and returns true only while the score is still above zero
    /// afterwards, so going from 1 to 0 returns false.
    /// </summary>
    public bool RemoveScore() // ret false if empty
    {
        m_Score--;

        SetLabel();

        return m_Score > 0;
    }

	public void SetScore(int score)
	{
		m_Score = score;
		
        SetLabel();
	}

    private void SetLabel()
    {
        Label.text = m_Score.ToString();
    }
}
