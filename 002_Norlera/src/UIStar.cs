/*
 * Shows one of three star materials on a UITexture, with each material's texture loaded from
 * Resources for the current game id. SetGameId swaps the textures of all three materials when the
 * id changes, and SetStar picks which material shows. UpdateStar hides the texture until both a
 * game id and a star type other than None are set. On quit, the loaded textures are unloaded and
 * cleared from the materials.
 */
using UnityEngine;
using Norlera.Controller;

public class UIStar : MonoBehaviour
{
    private StarType m_CurrentStar = StarType.None;
    /// <summary>
    /// This field is static, so every star shares it. Each Awake with an initial game id resets it, so SetGameId reloads
    /// the textures even when another star already set the same game.
    /// </summary>
    private static EnchGameId m_CurrentGameId = EnchGameId.NONE;

    public StarType InitialStar = StarType.None;
    public EnchGameId InitialGameId = EnchGameId.NONE;

    public Material MatChocolate;
    public Material MatSilver;
    public Material MatGold;

    private UITexture m_TexStar;

    void Awake ()
    {
        m_TexStar = GetComponent<UITexture>();

        m_CurrentStar = InitialStar;
        if (InitialGameId != EnchGameId.NONE)
            m_CurrentGameId = EnchGameId.NONE;

        SetGameId(InitialGameId);
		FixScale();
    }

    // confirma que el gameobject es cuadrado
    void FixScale()
    {
        // Sets x and y to the larger of the two and z to 1; for example, (2, 3, 5) becomes (3, 3,
        // 1).
        Vector3 s = transform.localScale;
        if (s.x > s.y)
            transform.localScale = new Vector3(s.x, s.x, 1);
        else
            transform.localScale = new Vector3(s.y, s.y, 1);
    }

    public void SetGameId (EnchGameId gameId)
    {
        if (gameId != EnchGameId.NONE && m_CurrentGameId != gameId)
        {
            // The textures go onto the material objects themselves, so every renderer using these
            // materials, other stars included, shows the new game's art.
            GetMaterial(StarType.Chocolate).mainTexture = GetStarTex(StarType.Chocolate, gameId);
            GetMaterial(StarType.Silver).mainTexture = GetStarTex(StarType.Silver, gameId);
            GetMaterial(StarType.Gold).mainTexture = GetStarTex(StarType.Gold, gameId);

            m_CurrentGameId = gameId;
        }
        UpdateStar();
    }

    /// <summary>
    /// Selects the starType to display.
    /// It has to be GameId set in order to display anything.
    /// </summary>
    /// <param name="starType">The star type to display</param>
    public void SetStar (StarType starType)
    {
        // Returning early on an unchanged type skips UpdateStar, so a star hidden for lack of a
        // game id stays hidden until SetGameId runs.
        if (starType == m_CurrentStar) return;

        m_CurrentStar = starType;
        UpdateStar();
    }

    private void UpdateStar ()
    {
        if (m_CurrentGameId == EnchGameId.NONE || m_CurrentStar == StarType.None)
        {
            m_TexStar.enabled = false;
        }
        else
        {
            m_TexStar.enabled = true;
            m_TexStar.material = GetMaterial(m_CurrentStar);
        }
    }

	private Material GetMaterial (StarType starType)
	{
        switch (starType)
        {
            case StarType.Chocolate:
                return MatChocolate;

            case StarType.Silver:
                return MatSilver;

            case StarType.Gold:
                return MatGold;

            case StarType.None:
            default:
                return null;
        }
    }

    private Texture2D GetStarTex(StarType starType, EnchGameId gameId)
    {
        // The path is HUD_, then the game id's enum name, then _STAR_ and a type suffix, such as
        // CHOCO for Chocolate; None returns null before any load.
        string texPath = "HUD_" + gameId.ToString() + "_STAR_";
		switch (starType)
		{
            case StarType.Chocolate:
			texPath += "CHOCO";
			break;

            case StarType.Silver:
			texPath += "SILVER";
			break;

            case StarType.Gold:
			texPath += "GOLD";
			break;

            case StarType.None:
			default:
			return null;
		}
		return Resources.Load(texPath, typeof(Texture2D)) as Texture2D;
	}

    void OnApplicationQuit ()
    {
        UnloadTexture(MatChocolate);
        UnloadTexture(MatSilver);
        UnloadTexture(MatGold);
    }

    public void UnloadTexture (Material mat)
    {
        Resources.UnloadAsset(mat.mainTexture);
        mat.mainTexture = null;
    }
}
