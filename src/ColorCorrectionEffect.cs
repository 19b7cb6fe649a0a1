using UnityEngine;

/// <summary>
/// Remaps screen colors through textureRamp. ExecuteInEditMode shows the result in the editor too.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Color Adjustments/Color Correction (Ramp)")]
public class ColorCorrectionEffect : ImageEffectBase
{
	public Texture textureRamp;	// we will set this variable in the Inspector

	// Called by camera to apply image effect
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetTexture("_RampTex", textureRamp);	// copy the variable value to the shader
		Graphics.Blit(source, destination, material);	// notice that we pass the material here, not the shader!
	}
}
