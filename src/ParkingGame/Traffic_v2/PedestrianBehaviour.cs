/*
 * Init places a pooled pedestrian on a traffic point, adds it to its group's count and picks a
 * direction and speed. Update then moves it toward TargetPointId each frame, and NextTarget
 * advances the index, switches group or turns it round. ObjectsOnGroup rises on entering a group
 * and falls, never below 0, on leaving one or in DisablePedestrian.
 */
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// Walks a pedestrian along the points of its pavement group in either direction. At the end of
    /// the group it takes a random next group, or turns back where there is none. A hit from the
    /// crash layer stops it for good.
    /// </summary>
    public class PedestrianBehaviour : MonoBehaviour
    {
        public Vector2 walkSpeedRange = new Vector2(1f, 1.6f);
        public LayerMask crashLayer;

        public Vector3 PedestrianPosition { get; set; }
        public bool Crashed { get; set; }
        public bool Visible { get; private set; }
        public float InvisibleStartTime { get; set; }
        public TrafficLineGroup CurrentGroup { get; set; }
        public int TargetPointId { get; set; }
        public bool Backward { get; set; }
        public float WalkSpeed { get; set; }

        /// <summary>
        /// Places the pedestrian on the point and activates it, heading to a neighbouring point.
        /// </summary>
        public void Init(TrafficPointData point)
        {
            CurrentGroup = PedestrianManager.Instance.TrafficGroups[point.groupId];
            CurrentGroup.ObjectsOnGroup++;
            Backward = Random.Range(0, 2) == 0;
            // Starting at point 0 going backward, the clamp targets point 0 itself, so the first
            // Update arrives at once and NextTarget turns the pedestrian round.
            TargetPointId = Mathf.Clamp(point.pointId + (Backward ? -1 : 1), 0, CurrentGroup.points.Count - 1);
            WalkSpeed = Random.Range(walkSpeedRange.x, walkSpeedRange.y);
            Crashed = false;
            // Counts as out of view from spawn until OnBecameInvisible records a newer time.
            InvisibleStartTime = GameManager.Instance.ElapsedTime;

            transform.position = PedestrianPosition = point.cachedGlobalPosition;
            gameObject.SetActive(true);
        }

        public void DisablePedestrian()
        {
            if (CurrentGroup != null)
            {
                CurrentGroup.ObjectsOnGroup = Mathf.Max(0, CurrentGroup.ObjectsOnGroup - 1);
                CurrentGroup = null;
            }
            Crashed = false;
        }

        private void Update()
        {
            // A crashed or disabled pedestrian, or any pedestrian during a rewind, stays where it
            // is.
            if (Crashed || CurrentGroup == null ||
                GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
            {
                return;
            }

            Vector3 target = CurrentGroup.points[TargetPointId].cachedGlobalPosition;
            // MoveTowards never overshoots, so the position lands on the target and the equality
            // check below can fire.
            PedestrianPosition = Vector3.MoveTowards(transform.position, target, WalkSpeed * Time.deltaTime);
            Vector3 direction = target - PedestrianPosition;
            direction.y = 0;
            // With almost no horizontal distance left, the last rotation is kept.
            if (direction.sqrMagnitude > 0.0001f)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }
            transform.position = PedestrianPosition;

            if (PedestrianPosition == target)
            {
                NextTarget();
            }
        }

        private void NextTarget()
        {
            int next = TargetPointId + (Backward ? -1 : 1);
            if (next >= 0 && next < CurrentGroup.points.Count)
            {
                TargetPointId = next;
                return;
            }

            // Only a forward walk can leave the group, and the new group is entered at its point
            // 0; a backward walk past point 0 turns round instead.
            if (!Backward && CurrentGroup.NextGroups.Count > 0)
            {
                CurrentGroup.ObjectsOnGroup = Mathf.Max(0, CurrentGroup.ObjectsOnGroup - 1);
                CurrentGroup = CurrentGroup.NextGroups[Random.Range(0, CurrentGroup.NextGroups.Count)].group;
                CurrentGroup.ObjectsOnGroup++;
                TargetPointId = 0;
                return;
            }

            Backward = !Backward;
            // Walking forward to index 3, the last of 4 points, with no next group turns the
            // pedestrian backward toward index 2.
            TargetPointId = Mathf.Clamp(TargetPointId + (Backward ? -1 : 1), 0, CurrentGroup.points.Count - 1);
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Tests the collider's layer bit against the mask; layer 8, for example, is bit value
            // 256.
            if ((crashLayer.value & (1 << collision.collider.gameObject.layer)) != 0)
            {
                // Stays set until Init or DisablePedestrian clears it.
                Crashed = true;
            }
        }

        void OnBecameVisible()
        {
            Visible = true;
        }

        void OnBecameInvisible()
        {
            Visible = false;
            // Records when the pedestrian left view, replacing the spawn time set in Init.
            InvisibleStartTime = GameManager.Instance.ElapsedTime;
        }
    }
}
