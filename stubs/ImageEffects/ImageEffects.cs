// Stand-in for the legacy Standard Assets image-effects helper: sets the distortion shader's parameters and
// blits the source through the material (nothing is rendered).
using UnityEngine;

public class ImageEffects
{
    public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
    {
        material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
        material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
        Graphics.Blit(source, destination, material);
    }
}
