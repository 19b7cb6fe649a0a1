/*
 * Holds one sampled frame of a vehicle ghost: body position, body rotation and two wheel
 * rotations, each split into plain float components, plus the frame's time. Wheel quaternions are
 * stored column-wise across four parallel arrays, so one wheel's rotation is rebuilt from the same
 * index in all four.
 */
using UnityEngine;

namespace CyroRex
{
	[System.Serializable]
	public class GhostRecord
	{		
		/// <summary>
		/// Leaves every body value at zero and sizes the wheel arrays to one element each, not two.
		/// </summary>
		public GhostRecord ()
		{
			WheelsRotations_x = new float[1];
			WheelsRotations_y = new float[1];
			WheelsRotations_z = new float[1];
			WheelsRotations_w = new float[1];
		}

		public GhostRecord (Vector3 _bodyPosition, Quaternion _bodyRotation, Quaternion _wheelRotation1, Quaternion _wheelRotation2, float frameTime)
		{
			FrameTime = frameTime;

			BodyPosition_x = _bodyPosition.x;
			BodyPosition_y = _bodyPosition.y;
			BodyPosition_z = _bodyPosition.z;
		
			BodyRotation_x = _bodyRotation.x;
			BodyRotation_y = _bodyRotation.y;
			BodyRotation_z = _bodyRotation.z;
			BodyRotation_w = _bodyRotation.w;

			// Index 0 holds the first wheel and index 1 the second; all four arrays must stay the
			// same length.
			WheelsRotations_x = new float[2];
			WheelsRotations_y = new float[2];
			WheelsRotations_z = new float[2];
			WheelsRotations_w = new float[2];

			WheelsRotations_x[0] = _wheelRotation1.x;
			WheelsRotations_y[0] = _wheelRotation1.y;
			WheelsRotations_z[0] = _wheelRotation1.z;
			WheelsRotations_w[0] = _wheelRotation1.w;

			WheelsRotations_x[1] = _wheelRotation2.x;
			WheelsRotations_y[1] = _wheelRotation2.y;
			WheelsRotations_z[1] = _wheelRotation2.z;
			WheelsRotations_w[1] = _wheelRotation2.w;
		}

        public float BodyPosition_x { get; set; }
        public float BodyPosition_y { get; set; }
        public float BodyPosition_z { get; set; }

        public float BodyRotation_x { get; set; }
        public float BodyRotation_y { get; set; }
        public float BodyRotation_z { get; set; }
        public float BodyRotation_w { get; set; }

		public float[] WheelsRotations_x { get; set; } 
		public float[] WheelsRotations_y { get; set; } 
		public float[] WheelsRotations_z { get; set; } 
		public float[] WheelsRotations_w { get; set; }

		public float FrameTime { get; set; }
	}
}
