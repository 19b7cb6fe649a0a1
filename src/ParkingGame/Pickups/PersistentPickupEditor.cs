/*
 * A component with no members, marked ExecuteInEditMode so it also runs in edit mode.
 */
using ParkingGame.Levels;
using UnityEngine;

namespace ParkingGame.Pickups {
	[ExecuteInEditMode]
	public class PersistentPickupEditor : MonoBehaviour {
	}
}
