/*
 * An obstacle that plays one of two named animation clips when hit, choosing the clip from the
 * direction of the collision.
 */
using UnityEngine;

namespace ParkingGame.Levels
{
    public class AnimatedObstacle : Obstacle
    {
        private Animation animation;

        public string animationForward = "fallForward";
        public string animationBackward = "fallBackward";

        protected override void Awake()
        {
            base.Awake();
            animation = GetComponent<Animation>();
        }

        public override void ReactToCollision(Collision collision)
        {
            float angle = Vector3.Angle(transform.right, collision.relativeVelocity);

            // Below 90 degrees, the relative velocity points partly along the object's right axis;
            // 90 or more plays the backward clip.
            if (angle < 90f)
            {
                animation.Play(animationForward);
            }
            else
            {
                animation.Play(animationBackward);
            }

        }
    }
}
