using UnityEngine;

namespace ParkingGame
{
	/// <summary>
	/// A component whose local transform reads and writes as one TransformValue, as level files keep it.
	/// </summary>
	public class SerializableTransform : MonoBehaviour
	{
		public TransformValue TransformValue
		{
			get
			{
				return new TransformValue(transform.localPosition, transform.localRotation, transform.localScale);
			}
			set
			{
				transform.localPosition = value.Position;
				transform.localRotation = Quaternion.Euler(value.Rotation);
				transform.localScale = value.Scale;
			}
		}
	}
}
