using UnityEngine;
using System;

/// <summary>
/// General implementation of a pointer which can be displayed on the Map or the declutter radar
/// </summary> 
[Serializable]
public class MRRadarPointer : MonoBehaviour
{
    /// <summary>
    /// Set from the pointed object's updateRadarPosition whenever ObjectPointed is assigned, and
    /// can be overridden afterwards by AllowUpdatePosition.
    /// </summary>
    private bool updatePosition;
    private MRObjectDetectedOnRadar _objectPointed;
    private Transform thisTransform;
    private Vector3 tmpPosition = Vector3.zero;

    /// <summary>
    /// Pointer type. 
    /// </summary>
    public Radar3DObjectType pointerType;

    /// <summary>
    /// The pointer renderers array
    /// </summary>
    public Renderer[] pointerRenderers;

    /// <summary>
    /// The Pointed object reference and it's associated properties
    /// </summary>
    public MRObjectDetectedOnRadar ObjectPointed
    {
        get
        {
            return _objectPointed;
        }
        set
        {
            _objectPointed = value;
            if (_objectPointed != null)
            {
                // Assigning a pointed object resets updatePosition, so a later AllowUpdatePosition
                // call must come after this assignment to take effect.
                this.updatePosition = _objectPointed.updateRadarPosition;
            }
        }
    }

    #region MonoBehaviour Methods
    // Use this for initialization
    void Start()
    {
        thisTransform = transform;
    }

    /// <summary>
    /// Sets the position of the radar dot/mapPointer 
    /// </summary>
    void LateUpdate()
    {
        // thisTransform is set in Start, which Unity calls before the first LateUpdate, so it is
        // set by the time it is used here.
        if (this.updatePosition && _objectPointed != null)
        {
            // Follows the object in x and z in world space but keeps the pointer's own height,
            // such as the map's offset above the plane.
            this.tmpPosition.Set(_objectPointed.transform.position.x, this.thisTransform.position.y, _objectPointed.transform.position.z);
            this.thisTransform.position = this.tmpPosition;
        }
    }
    #endregion

    /// <summary>
    /// Allows the pointer update position.
    /// </summary>
    /// <param name="allowUpdatePosition">If set to <c>true</c> allows update position.</param>
    public void AllowUpdatePosition(bool allowUpdatePosition)
    {
        this.updatePosition = allowUpdatePosition;
    }
}
