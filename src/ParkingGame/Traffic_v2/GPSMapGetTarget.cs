/*
 * Turns a click on the full-screen map into a GPS destination by mapping the point back to world
 * X/Z and handing it to TrafficGPS.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ParkingGame.Traffic_v2
{
	public class GPSMapGetTarget : MonoBehaviour, IPointerClickHandler
	{
		private RectTransform _rectTransform;
		public float multipler = 0.5f;

		private void Awake()
		{
			_rectTransform = GetComponent<RectTransform>();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (TrafficGPS.Instance == null) return;
			Vector2 pos;
			if (!RectTransformUtility
				    .ScreenPointToLocalPointInRectangle(_rectTransform, eventData.position, eventData.pressEventCamera,
					    out pos))
				return;
			// Reverses the map scaling, where UI x/y came from world x/z. For example, local (100,
			// -40) with multipler 0.5 gives world (200, 0, -80).
			var reversePos = new Vector3(pos.x / multipler, 0, pos.y / multipler);
			var point = TrafficGPS.Instance.FindClosestTrafficPoints(reversePos, false);
			TrafficGPS.Instance.SetTargetPoint(point, reversePos);
		}
	}
}
