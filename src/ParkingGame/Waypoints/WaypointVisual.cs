using UnityEngine;

namespace ParkingGame.Waypoints {
	/// <summary>
	/// A stretchable marker: Size scales it, Enabled shows or hides it.
	/// </summary>
	public class WaypointVisual : MonoBehaviour {
		public Vector3 Size {
			get { return transform.localScale; }
			set { transform.localScale = value; }
		}

		public Vector3 Position {
			get { return transform.position; }
			set { transform.position = value; }
		}

		public bool Enabled {
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		public float Visibility { get; set; }
	}
}
