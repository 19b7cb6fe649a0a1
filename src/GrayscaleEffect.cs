using UnityEngine;

/// <summary>
/// Full-screen grayscale through a ramp texture. Edits in the Inspector show at once, even in edit
/// mode.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Color Adjustments/Grayscale")]
public class GrayscaleEffect : ImageEffectBase
{
	public Texture textureRamp;	// we will set this variable in the Inspector

	public float rampOffset;	// leave this one as is

	// Called by camera to apply image effect
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetTexture("_RampTex", textureRamp);	// copy the variable value to the shader
		// Both values are set every frame, so a change to rampOffset takes effect on the next
		// render.
		material.SetFloat("_RampOffset", rampOffset);	// copy the variable value to the shader

		Graphics.Blit(source, destination, material);	// notice that we pass the material here, not the shader!
	}
}
