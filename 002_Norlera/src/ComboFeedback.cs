/*
 * Shows a pooled score popup that squashes and stretches its label over Duration seconds, then
 * ditches itself back to the pool. Deactivation resets the timer, so a reused instance restarts
 * its animation from the start.
 */
using UnityEngine;

[AddComponentMenu("Custom/Game Components/ComboFeedback")]
[RequireComponent(typeof(PoolComponent))]
public class ComboFeedback : MonoBehaviour
{
    #region INSPECTOR

    public float Duration = 0.5f;
    public AnimationCurve ScaleSquash;
    public UILabel Label;

    #endregion

    #region PROPERTIES

    #endregion

    #region FIELDS

    private float m_CurrentTime;
    private PoolComponent m_PoolComponent;

    #endregion



    #region UNITY_CALLS

    void Awake() {
        m_PoolComponent = GetComponent<PoolComponent>();
        m_PoolComponent.ActivateEvent += ActivateHandler;
        m_PoolComponent.DeactivateEvent += DeactivateHandler;        
    }

    #endregion

    private void ActivateHandler() {
        
    }

    private void DeactivateHandler() {
        m_CurrentTime = 0;
    }

    void Update() {
        m_CurrentTime += Time.deltaTime;
        float val = ScaleSquash.Evaluate(m_CurrentTime / Duration);
        // Width is 2 minus the curve value and height is the value, so 1 gives normal scale and
        // 1.2 gives 0.8 wide by 1.2 tall.
        Label.transform.localScale = new Vector3(2.0f - val, val, 1.0f);
        if (m_CurrentTime > Duration) {
            m_PoolComponent.Ditch();
        }
    }

    public void SetScore(int score) {
        Label.text = score.ToString();
    }
}
