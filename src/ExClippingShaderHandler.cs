/*
 * After waiting two frames, scans every renderer in the scene whose shared material uses the ex2D
 * clipping shader and attaches a separate alpha texture loaded from Resources. The alpha path
 * comes from TextureQualityLoader's material data when that component is on the same object.
 * Otherwise it follows a 2D/Atlases naming pattern built from the main texture's name.
 */
using System.Linq;
using UnityEngine;
using System.Collections;

    public class ExClippingShaderHandler : MonoBehaviour 
    {
        TextureQualityLoader textureQualityLoader;

        void Awake()
        {
            textureQualityLoader = GetComponent<TextureQualityLoader>();
            StartCoroutine("SetTextures");
        }

        IEnumerator SetTextures()
        {
            yield return StartCoroutine(ParkingGame.Util.WaitForFrames(2));

            Renderer[] renderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];
            Shader shader = Shader.Find("ex2D/Alpha Blended (Clipping)");

            string aplhaTexturePath = string.Empty;
            foreach (Renderer render in renderers)
            {
                // The shared material is edited, so every renderer using that material picks up
                // the new alpha texture.
                if (render.sharedMaterial == null || render.sharedMaterial.shader != shader)
                {
                    continue;
                }

                Texture texture = render.sharedMaterial.mainTexture;
                if(texture == null)
                {
                    continue;
                }

                //Find Alpha on resources
                if(textureQualityLoader != null)
                {
                    aplhaTexturePath = GetAlphaTexturePath(texture.name);
                }
                else
                {
                    // For example, a main texture named Cars gives "2D/Atlases/Cars/Cars_alpha".
                    aplhaTexturePath =
                        "2D/Atlases/" + render.sharedMaterial.mainTexture.name + "/" + render.sharedMaterial.mainTexture.name + "_alpha";
                }

                Texture2D resourceAlphaTexture = Resources.Load(aplhaTexturePath, typeof(Texture2D)) as Texture2D;
                // Nothing changes if the alpha texture is not found or the material has no
                // _AlphaTex property.
                if (resourceAlphaTexture != null && render.sharedMaterial.HasProperty("_AlphaTex"))
                {
                    if (render.sharedMaterial.HasProperty("_HasAlphaChannel"))
                    {
                        render.sharedMaterial.SetFloat("_HasAlphaChannel", 0);
                    }
                    render.sharedMaterial.SetTexture("_AlphaTex", resourceAlphaTexture);
                }
            }
        }

        /// <summary>
        /// Matches the name as a suffix of the low-res Android no-alpha paths first, then the
        /// high-res ones, and returns the paired alpha path. An empty result means no entry
        /// matched. It reads textureQualityLoader without a null check, so within this class it is
        /// only called when that component exists.
        /// </summary>
        public string GetAlphaTexturePath(string noAlphaTextureName)
        {
            var matData = textureQualityLoader.materialData.FirstOrDefault(
                (TextureQualityLoader.MaterialData data) => { return data.pathLowResAndroid_no_alpha.EndsWith(noAlphaTextureName); }
            );
            if (matData != null) { return matData.pathLowResAndroid_alpha; }

            matData = textureQualityLoader.materialData.FirstOrDefault(
                (TextureQualityLoader.MaterialData data) => { return data.pathHiResAndroid_no_alpha.EndsWith(noAlphaTextureName); }
            );
            if (matData != null) { return matData.pathHiResAndroid_alpha; }

            return string.Empty;
        }
    }
