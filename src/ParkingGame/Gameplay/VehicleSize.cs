/*
 * Bounds of the whole vehicle, of its cab, and of each trailer.
 */
using UnityEngine;

namespace ParkingGame.Gameplay
{
	public class VehicleSize {
		public Bounds totalBounds;
		public Bounds cabBounds;
		public Bounds[] trailersBounds;
	}
}
