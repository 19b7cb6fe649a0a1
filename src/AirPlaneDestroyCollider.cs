/*
 * Marks a collider with an AirDestroyColliderType value chosen in the editor.
 */
using UnityEngine;

public class AirPlaneDestroyCollider : MonoBehaviour
{
    public AirDestroyColliderType colliderType;
}
