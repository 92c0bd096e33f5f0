/*
 * Loads TipPath's texture into TipMat on Load and frees it on Unload; both do nothing when TipMat
 * is unset.
 */
using UnityEngine;

public class ED_UIIntro : MonoBehaviour 
{
	public UILabel LblTitle;
	public Material TipMat;
	public string TipPath;

	public void Load()
	{
		if(TipMat != null)
		{
			ManageTextures.Instance.LoadTexture(TipMat, TipPath);
		}
	}

	public void Unload()
	{
		if(TipMat != null)
		{
			ManageTextures.Instance.UnloadTexture(TipMat);
		}
	}
}
