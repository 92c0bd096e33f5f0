/*
 * Shows a tip for one day and level, loading its texture from Resources only when Load is called.
 * Enabling plays tween 0 forward. Disabling plays it back; once that finishes, the texture is
 * unloaded and the object deactivated, unless it was re-enabled meanwhile. Enable and disable do
 * nothing before Load.
 */
using UnityEngine;

public class CH_UITip : MonoBehaviour
{
	public int DayNum;
	public int LevelNum;

	public string TexturePath;

	private UITweenCaller m_UITweenCaller;
	private UITexture m_PostIt;

	private bool m_IsLoaded;

	public void Load()
	{
		m_UITweenCaller = GetComponent<UITweenCaller>();
		m_PostIt = transform.FindChild("SprtItem").GetComponent<UITexture>();
		m_PostIt.mainTexture = (Texture2D)Resources.Load(TexturePath, typeof(Texture2D));
		m_IsLoaded = true;
	}

	private void OnEnable()
	{
		if(m_IsLoaded)
		{
			m_UITweenCaller.PlayTween(0, true, null);
		}
	}

	private void OnDisable()
	{
		if(m_IsLoaded)
		{
			m_UITweenCaller.PlayTween(0, false, TweenReadyHandler);
		}
	}

	private void TweenReadyHandler()
	{
		if(!enabled && m_IsLoaded)
		{
			Resources.UnloadAsset(m_PostIt.mainTexture);
			m_PostIt.mainTexture = null;

			gameObject.SetActive(false);
		}
	}
}
