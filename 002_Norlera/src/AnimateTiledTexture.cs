/*
 * Plays a sprite-sheet animation. It scales the main texture down to one cell of a Columns × Rows
 * grid and steps the offset through the cells at FramesPerSecond. Play, Pause and Stop only set
 * m_FrameTime, which Update reads. Start applies the tiling, so Mat must be set by then.
 */
using UnityEngine;

[AddComponentMenu("Custom/CommonComponents/AnimateTiledTexture")]
public class AnimateTiledTexture : MonoBehaviour {
	public int Columns = 2;
	public int Rows = 2;
	public float FramesPerSecond = 1000f;
	public Material Mat;
	public bool PlayOnAwake = false;

	private int m_CurrFrame = 0;
	/// <summary>
	/// The value -1 means stopped or paused. Any other value is time built up toward the next
	/// frame.
	/// </summary>
	private float m_FrameTime = -1;

	void Awake() {
		if (Mat == null) {
			if (renderer != null && renderer.sharedMaterial != null) {
				Mat = renderer.sharedMaterial;
			}
		}
	}

	void Start() {
		Vector2 tiling = new Vector2((1f / (float)Columns), (1f / (float)Rows));
		Mat.SetTextureScale("_MainTex", tiling);

		Stop();

		if (PlayOnAwake) {
			Play();
		}
	}

	void Update() {
		if (m_FrameTime > -1) {
			m_FrameTime += Time.deltaTime;

			float frameLength = 1f / FramesPerSecond;
			// Steps several frames when one update lasted longer than a frame. For example, at
			// 1000 fps a 0.016 s update advances about 16 cells, wrapping to 0 after the last
			// cell.
			while (m_FrameTime >= frameLength) {
				m_FrameTime -= frameLength;
				m_CurrFrame++;
				if (m_CurrFrame >= Rows * Columns) {
					m_CurrFrame = 0;
				}
			}

			SetFrame(m_CurrFrame);
		}
	}

	public void Play() {
		m_FrameTime = 0f;
	}

	public void Pause() {
		m_FrameTime = -1f;
	}

	public void Stop() {
		m_FrameTime = -1f;
		SetFrame (0);
	}

	public void SetFrame(int index) {
		// x is the fractional part of index / Columns and y is the row divided by Rows. In a 2×2
		// grid, index 3 gives x = 1.5 − 1 = 0.5 and y = 1 / 2 = 0.5.
		Vector2 offset = new Vector2((float)index / Columns - index / Columns, (float)(index / Columns) / Rows);
		Mat.SetTextureOffset("_MainTex", offset);
	}
}
