using UnityEngine;
using System.Collections;

/// <summary>
/// Toaster is a feature where from time to time some ingridients may suddenly appear in the middle of screen,
/// player can jump on them to speed up the progress.
/// </summary>
public class CH_Toaster : MonoBehaviour
{
    /// <summary>
    /// Chance for launched toast to be golden.
    /// </summary>
    public float GoldChance = 0.5f;

    /// <summary>
    /// Range of wait between toaster appearances, in secs.
    /// </summary>
    public Vector2 AppearIntervalRange = new Vector2(1f, 2f);

    /// <summary>
    /// Toast duration, in secs.
    /// </summary>
    public float AppearDuration = 2f;

    /// <summary>
    /// Spread of Toast when spawned, half of it gives margin from center of screen at each side.
    /// </summary>
    public float Spread = 400f;

    /// <summary>
    /// Local Y of Toast. Usage: Hidden position.
    /// </summary>
    public float HiddenY = -300f;

    /// <summary>
    /// Upward impulse of Toast
    /// </summary>
    public float SpawnForceUp = 5f;

    /// <summary>
    /// Sideway impulse of Toast, range.
    /// </summary>
    public Vector2 SpawnDirectionRange = new Vector2(-2f, 2f);

    private UISprite m_SprtIcon;
    private Animation m_AnimShoot;
    private CH_Tappable m_Tappable;
    private float m_AppearTime;
    private float m_HalfSpread;

    private void Awake()
    {
        m_Tappable = GetComponentInChildren<CH_Tappable>();
        m_Tappable.TapEvent += TapHandler;
        m_SprtIcon = transform.FindChild("GrpScale").FindChild("SprtIcon").GetComponent<UISprite>();
        m_AnimShoot = GetComponent<Animation>();
        m_HalfSpread = Spread / 2f;

        // Starts disabled so OnEnable does not begin the spawn loop before the game starts;
        // enabling on GameStartedEvent starts it.
        enabled = false;
        CH_Controller.Instance.GameStartedEvent += () =>
        {
            enabled = true;
        };
    }

    private void OnEnable()
    {
        StartCoroutine("ToastLoop");
        transform.SetLocalY(HiddenY);
    }

    private void OnDisable()
    {
        StopCoroutine("ToastLoop");
        StopCoroutine("Appear");
        transform.SetLocalY(HiddenY);
    }

    /// <summary>
    /// Keeps toast spawning 
    /// </summary>
    /// <returns></returns>
    private IEnumerator ToastLoop()
    {
        // Runs until stopped by name; each pass waits a random interval, then starts an
        // independent Appear, so appearances can overlap if the interval is shorter than
        // AppearDuration plus the hide tween.
        while (true)
        {
            float nextWait = Random.Range(AppearIntervalRange.x, AppearIntervalRange.y);
            yield return new WaitForSeconds(nextWait);
            StartCoroutine("Appear");
        }
    }

    /// <summary>
    /// Toast pop out from the bottom of screen
    /// </summary>
    /// <returns></returns>
    private IEnumerator Appear()
    {
        // play sound
        CH_AudioManager.Instance.ToasterAppears.AS.Play();

        // showing up
        m_Tappable.enabled = true;
        // Centered on the scene, offset by up to half of Spread each way; with width 1000 and
        // Spread 400, x falls in 300..700.
        float x = CH_ScaleInfo.SceneWidth / 2f + Random.Range(-1f * m_HalfSpread, m_HalfSpread);
        transform.SetLocalX(x);
        iTween.MoveTo(gameObject, iTween.Hash("y", 0, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));

        // wait
        yield return new WaitForSeconds(AppearDuration);

        // hide
        Hide();
    }

    /// <summary>
    /// Make toast fade out from the screen
    /// </summary>
    private void Hide()
    {
        // Hide does not disable m_Tappable; only a tap does, so a toaster that was not tapped
        // stays tappable while hidden until the next Appear.
        iTween.MoveTo(gameObject, iTween.Hash("y", HiddenY, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
    }

    private void TapHandler()
    {
        // play sound
        CH_AudioManager.Instance.ToasterLaunch.AS.Play();

        // spawn ingredient
        m_Tappable.enabled = false;
        // Each tap disables the tappable first, so one appearance launches at most one toast.
        CH_IngredientData data = new CH_IngredientData(Norlera.Model.Chef.Ingredient.TOAST);
        data.IsGolden = Random.Range(0f, 1f) < GoldChance;

        // Spawns at the toaster's current x but a fixed local height of 150, independent of where
        // the slide-in tween currently is.
        Vector2 position = new Vector2(transform.localPosition.x, 150f);
        CH_Spawner.Instance.SpawnIngredientAt(data, position, new Vector3(
            Random.Range(SpawnDirectionRange.x, SpawnDirectionRange.y),
            SpawnForceUp,
            0f));

        // make toaster playemote and change sprite for some time
        m_AnimShoot.Play();
        // Swaps the last character of the sprite name to "2"; this assumes names end in a
        // single-digit frame suffix, and "1" is restored after 0.5 s.
        m_SprtIcon.spriteName = m_SprtIcon.spriteName.Substring(0, m_SprtIcon.spriteName.Length - 1) + "2";
        WaitManager.Instance.WaitAndCall(0.5f, delegate()
        {
            m_SprtIcon.spriteName = m_SprtIcon.spriteName.Substring(0, m_SprtIcon.spriteName.Length - 1) + "1";
        }, false);
    }
}
