using UnityEngine;

/// <summary>
/// The level's minimap; isMapEnabled, set per level type by LevelTypeManager, shows or hides it.
/// </summary>
public class Minimap : MonoBehaviour
{
	public static bool isMapEnabled = true;

	public GameObject map;

	void Update()
	{
		if (map != null && map.activeSelf != isMapEnabled)
		{
			map.SetActive(isMapEnabled);
		}
	}
}
