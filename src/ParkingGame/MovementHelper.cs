/*
 * An edit-mode base for placing level objects. Snap moves the object vertically to the height
 * returned by CalculateGroundOffset, which subclasses override. The default rests the renderer's
 * bounds on the road, uses the road height when there is no renderer, or keeps the local y when
 * there is no road. RotationY writes a yaw angle into the local rotation.
 */
using UnityEngine;

namespace ParkingGame
{
    [ExecuteInEditMode]
    public class MovementHelper : MonoBehaviour
    {
        #region VARIABLES
        public string parentTagName;
        protected Vector3 rendererAnchorOffset;
        protected Renderer usedRenderer;
        private Vector3 prevPositionLocal;
        private Vector3 prevPosition;
        private Quaternion prevRotation;
        private Vector3 prevScale;
        public float rotationY;
        private float prevRotationY;

		private ParkingGame.Levels.LevelElement levelElement;

        public static float rotationStep = 1f;

        public bool setInHierarchy = true;
        public bool snapRotation = true;
        [SerializeField]
        private float gridSizeLocal = .01f;
        public bool snapHeight = true;
        #endregion //VARIABLES

        public float GridSize
        {
            get
            {
                return gridSizeLocal;
            }
            set
            {
                gridSizeLocal = value;
            }
        }

        public float RotationY
        {
            get
            {
                return rotationY;
            }
            set
            {
                // Only the y Euler angle is replaced; x and z come from eulerAngles, which may
                // express the same rotation with different values.
                rotationY = value;
                var rot = transform.localRotation.eulerAngles;
                rot.y = value;
                transform.localRotation = Quaternion.Euler(rot);
            }
        }

        public void Snap()
        {
            var pos = transform.localPosition;
			float y = CalculateGroundOffset();
            pos.y = y;
            transform.localPosition = pos;
        }

        private float Round(float input, float step)
        {
            // Rounds to the nearest multiple of step: input 0.237 with step 0.01 gives 0.24. A
            // zero step returns 0 instead of dividing by zero.
            if (step != 0)
                return step * Mathf.Round(input / step);
            return 0;
        }

        protected virtual float CalculateGroundOffset()
        {
            Debug.Log("CALC");
            if (GetComponent<Renderer>() != null && Road.Instance != null)
            {
                // Extents are half the world-space height, so with no anchor offset a road at 0
                // and extents of 0.5 give 0.5, which puts the bottom of a centred mesh on the
                // road.
                return Road.Instance.transform.position.y
                    + GetComponent<Renderer>().bounds.extents.y 
                    + rendererAnchorOffset.y;
            }
            else if (Road.Instance != null)
            {
                return Road.Instance.transform.position.y;
            }
            else
            {
                return transform.localPosition.y;
            }
        }
    }
}
