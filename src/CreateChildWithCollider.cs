/*
 * Holds inspector settings for a child object, a collider shape choice, a Y flag and a size; it
 * has no behaviour of its own.
 */
using UnityEngine;

public class CreateChildWithCollider : MonoBehaviour
{

	public GameObject child;

	public enum ColliderTypes
	{
		box,
		mesh,
		capsuleTree
	}

	public ColliderTypes colliderType;

	public bool changeY;
	public Vector3 colliderSize;
}
