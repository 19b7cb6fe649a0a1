/*
 * Switches between the full map and the minimap, disabling the minimap camera while the map is
 * shown.
 */
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	public class GPSMapUITmp : MonoBehaviour
	{
		public GameObject minimap;
		public GameObject map;
		private bool _isMapOpen;

		public void OpenMap()
		{
			// The flag starts false, so the first call opens the map.
			_isMapOpen = !_isMapOpen;
			map.SetActive(_isMapOpen);
			minimap.SetActive(!_isMapOpen);
			TrafficGPS.Instance.minimapCamera.gameObject.SetActive(!_isMapOpen);
		}
	}
}
