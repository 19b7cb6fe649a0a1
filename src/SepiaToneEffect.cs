using UnityEngine;

/// <summary>
/// ExecuteInEditMode lets the tone show in the editor without entering Play mode.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu ("Image Effects/Color Adjustments/Sepia Tone")]
public class SepiaToneEffect : ImageEffectBase {
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
	}
}
