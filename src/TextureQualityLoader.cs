/*
 * Assigns main and alpha textures to the listed materials from Resources in Awake, choosing a
 * high-res or low-res set once per component. Only materials with no main texture yet are filled,
 * so textures already assigned are kept.
 */
using UnityEngine;
using ParkingGame;

public class TextureQualityLoader : MonoBehaviour {

	[System.Serializable]
	public class MaterialData
	{	
		public Material	material;
		
		public string pathHiResAndroid_alpha;
		public string pathHiResAndroid_no_alpha;
		
		public string pathLowResAndroid_alpha;
		public string pathLowResAndroid_no_alpha;
	}
	
	public MaterialData[] materialData;
	
	public bool isEnabled = true;    
	public bool clearOnDestroy = true;

	void Awake()
	{
		if (!isEnabled)
			return;
		
		bool isHighRes = false;
		
		// High res needs an HD screen, or a longest screen side above 960, and also a negative
		// IsLoMemory(512). For example, a 1280x720 screen qualifies by size but still falls back
		// to low res if IsLoMemory returns true.
		if (Util.IsScreenHD() || Mathf.Max(Screen.width, Screen.height) > 960)
		{
			if (!Util.IsLoMemory(512))
				isHighRes = true;
		}
		
		for (int i = 0; i < materialData.Length; i++)
		if (materialData[i]	!= null	&&
		    materialData[i].material.mainTexture == null)
		{
			if (isHighRes)
			{
				materialData[i].material.mainTexture = Resources.Load(materialData[i].pathHiResAndroid_no_alpha, typeof(Texture2D)) as Texture2D;
				// The alpha texture is set only on shaders that have an _AlphaTex property.
				if (materialData[i].material.HasProperty("_AlphaTex"))
					materialData[i].material.SetTexture("_AlphaTex", Resources.Load(materialData[i].pathHiResAndroid_alpha, typeof(Texture2D)) as Texture2D);
			}
			else
			{
				materialData[i].material.mainTexture = Resources.Load(materialData[i].pathLowResAndroid_no_alpha, typeof(Texture2D)) as Texture2D;
				if (materialData[i].material.HasProperty("_AlphaTex"))
					materialData[i].material.SetTexture("_AlphaTex", Resources.Load(materialData[i].pathLowResAndroid_alpha, typeof(Texture2D)) as Texture2D);
			}
		}
	}
}
