/*
 * Drives frame-by-frame animations as Unity coroutines that interpolate a Transform's local
 * position, scale or rotation, or a sprite's or mesh's color, from a start value to an end value
 * over a duration. Each method records a start time. It then loops with do-while: write the
 * interpolated value, measure elapsed time, yield one frame. Once elapsed reaches the duration it
 * sets the exact end value. Methods without an ease argument use the value type's Lerp, while
 * eased ones pass elapsed time, start, total change, duration and ease to Equations.
 * PingPongAnimation chains a two-value animation back and forth through a caller's StartCoroutine.
 */
using UnityEngine;
using System.Collections;
namespace AnimationContainers
{
    public static class Animator
    {
        /// <summary>
        /// Moves localPosition from its current value to position over waitTime seconds of scaled
        /// game time (Time.time), so progress stalls while Time.timeScale is zero. Because iterator
        /// bodies run only on the first MoveNext, the start position is read when the coroutine
        /// first runs, not when this method is called.
        /// </summary>
        public static IEnumerator MoveTo(Transform transform, Vector3 position, float waitTime)
        {
            var time = Time.time;
            var delta = Time.time - time;
            var startPosition = transform.localPosition;

            // Each pass applies the elapsed time measured on the previous pass, and Time.time does
            // not change within a frame. With waitTime 1 at 60 fps, frames 0 and 1 both show the
            // start value, frame k shows progress (k-1)/60, and the loop exits on about frame 61.
            // Every applied elapsed value has already passed the loop test, so it stays below
            // waitTime, and the body always runs and yields at least once.
            do
            {
                transform.localPosition = Vector3.Lerp(startPosition, position, delta / waitTime);
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < waitTime);

            // The loop never applies full progress, so this assignment is what lands exactly on
            // the target one frame after elapsed reaches waitTime.
            transform.localPosition = position;
        }

        /// <summary>
        /// Same steps as the overload above, but interpolation starts from the given startPosition,
        /// so the first frame jumps the transform there whatever its current position.
        /// </summary>
        public static IEnumerator MoveTo(Transform transform, Vector3 startPosition, Vector3 position, float waitTime)
        {
            var time = Time.time;
            var delta = Time.time - time;

            do
            {
                transform.localPosition = Vector3.Lerp(startPosition, position, delta / waitTime);
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < waitTime);

            transform.localPosition = position;
        }

        /// <summary>
        /// The total change is fixed from the position read when the coroutine starts. Each frame,
        /// Equations.ChangeVector receives elapsed time, start, that change, waitTime and ease, in
        /// that order.
        /// </summary>
        public static IEnumerator MoveTo(Transform transform, Vector3 position, float waitTime, Ease ease)
        {
            var time = Time.time;
            var delta = Time.time - time;
            var startPosition = transform.localPosition;
            var change = position - startPosition;

            do
            {
                transform.localPosition = Equations.ChangeVector(delta, startPosition, change, waitTime, ease);
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < waitTime);

            transform.localPosition = position;
        }

        /// <summary>
        /// Eased like the overload above, but from an explicit startPosition, with change =
        /// position - startPosition.
        /// </summary>
        public static IEnumerator MoveTo(Transform transform, Vector3 startPosition, Vector3 position, float waitTime, Ease ease)
        {
            var time = Time.time;
            var delta = Time.time - time;
            var change = position - startPosition;

            do
            {
                transform.localPosition = Equations.ChangeVector(delta, startPosition, change, waitTime, ease);
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < waitTime);

            transform.localPosition = position;
        }

        /// <summary>
        /// Same as the first MoveTo but timed with Time.realtimeSinceStartup, so it keeps moving
        /// while Time.timeScale is zero. Elapsed time starts at a literal 0 instead of a same-frame
        /// difference.
        /// </summary>
        public static IEnumerator MoveToRealTime(Transform transform, Vector3 destinationPosition, float animationTime)
        {
            var time = 0f;
            var startTime = Time.realtimeSinceStartup;
            var startPosition = transform.localPosition;

            do
            {
                transform.localPosition = Vector3.Lerp(startPosition, destinationPosition, time / animationTime);
                time = Time.realtimeSinceStartup - startTime;
                yield return 0;
            }
            while (time < animationTime);

            transform.localPosition = destinationPosition;
        }

        /// <summary>
        /// Unscaled-time counterpart of the eased MoveTo: change is measured from the position read
        /// when the coroutine starts.
        /// </summary>
        public static IEnumerator MoveToRealTime(Transform transform, Vector3 destinationPosition, float animationTime, Ease ease)
        {
            var time = 0f;
            var startTime = Time.realtimeSinceStartup;
            var startPosition = transform.localPosition;
            var change = destinationPosition - startPosition;

            do
            {
                transform.localPosition = Equations.ChangeVector(time, startPosition, change, animationTime, ease);
                time = Time.realtimeSinceStartup - startTime;
                yield return 0;
            }
            while (time < animationTime);

            transform.localPosition = destinationPosition;
        }

        /// <summary>
        /// Ignores the current position: the first frame places the transform at moveFrom, and the
        /// change is moveTo - moveFrom.
        /// </summary>
        public static IEnumerator MoveRealTime(Transform transform, Vector3 moveFrom, Vector3 moveTo, float animationTime, Ease ease)
        {
            var time = 0f;
            var startTime = Time.realtimeSinceStartup;
            var change = moveTo - moveFrom;

            do
            {
                transform.localPosition = Equations.ChangeVector(time, moveFrom, change, animationTime, ease);
                time = Time.realtimeSinceStartup - startTime;
                yield return 0;
            }
            while (time < animationTime);

            transform.localPosition = moveTo;
        }

        /// <summary>
        /// Mirrors the first MoveTo for localScale, using scaled game time and Vector3.Lerp, which
        /// clamps t to 0..1.
        /// </summary>
        public static IEnumerator ScaleTo(Transform transform, Vector3 scale, float animationTime)
        {
            var time = Time.time;
            var delta = Time.time - time;
            var startScale = transform.localScale;

            do
            {
                transform.localScale = Vector3.Lerp(startScale, scale, delta / animationTime);
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < animationTime);

            transform.localScale = scale;
        }

        /// <summary>
        /// Starts from the given startScale rather than the current localScale, so the first frame
        /// jumps to it.
        /// </summary>
        public static IEnumerator ScaleTo(Transform transform, Vector3 startScale, Vector3 scale, float animationTime)
        {
            var time = Time.time;
            var delta = Time.time - time;

            do
            {
                transform.localScale = Vector3.Lerp(startScale, scale, delta / animationTime);
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < animationTime);

            transform.localScale = scale;
        }

        /// <summary>
        /// Eased scale on scaled time: change is scale minus the localScale read when the coroutine
        /// starts.
        /// </summary>
        public static IEnumerator ScaleTo(Transform transform, Vector3 scale, float animationTime, Ease ease)
        {
            var time = Time.time;
            var delta = Time.time - time;
            var startScale = transform.localScale;
            var change = scale - startScale;

            do
            {
                transform.localScale = Equations.ChangeVector(delta, startScale, change, animationTime, ease);
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < animationTime);

            transform.localScale = scale;
        }

        /// <summary>
        /// Unscaled-time linear scale: elapsed comes from Time.realtimeSinceStartup, so it runs
        /// while the game is paused by timeScale.
        /// </summary>
        public static IEnumerator ScaleToRealTime(Transform transform, Vector3 scale, float animationTime)
        {
            var time = Time.realtimeSinceStartup;
            var delta = 0f;
            var startScale = transform.localScale;

            do
            {
                transform.localScale = Vector3.Lerp(startScale, scale, delta / animationTime);
                delta = Time.realtimeSinceStartup - time;
                yield return 0;
            }
            while (delta < animationTime);

            transform.localScale = scale;
        }

        /// <summary>
        /// Declared with this, so it is the one extension method here and can be called as
        /// transform.ScaleToRealTime(scale, time, ease). Otherwise it follows the eased real-time
        /// pattern from the current localScale.
        /// </summary>
        public static IEnumerator ScaleToRealTime(this Transform transform, Vector3 scale, float animationTime, Ease ease)
        {
            var startTime = Time.realtimeSinceStartup;
            var time = 0f;
            var startScale = transform.localScale;
            var change = scale - startScale;

            do
            {
                transform.localScale = Equations.ChangeVector(time, startScale, change, animationTime, ease);
                time = Time.realtimeSinceStartup - startTime;
                yield return 0;
            }
            while (time < animationTime);

            transform.localScale = scale;
        }

        /// <summary>
        /// Ignores the current scale and eases from scaleFrom toward scaleTo on unscaled time.
        /// </summary>
        public static IEnumerator ScaleRealTime(Transform transform, Vector3 scaleFrom, Vector3 scaleTo, float animationTime, Ease ease)
        {
            var startTime = Time.realtimeSinceStartup;
            var time = 0f;
            var change = scaleTo - scaleFrom;

            do
            {
                transform.localScale = Equations.ChangeVector(time, scaleFrom, change, animationTime, ease);
                time = Time.realtimeSinceStartup - startTime;
                yield return 0;
            }
            while (time < animationTime);

            transform.localScale = scaleTo;
        }

        /// <summary>
        /// Interpolates quaternions from the current localRotation to the Euler target with
        /// Quaternion.Lerp. It then assigns that exact quaternion at the end.
        /// </summary>
        public static IEnumerator RotateTo(Transform transform, Vector3 rotation, float animationTime)
        {
            var time = Time.time;
            var delta = Time.time - time;
            var endQuaternion = Quaternion.Euler(rotation);
            var startQuaternion = transform.localRotation;

            do
            {
                transform.localRotation = Quaternion.Lerp(startQuaternion, endQuaternion, delta / animationTime);
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < animationTime);

            transform.localRotation = endQuaternion;
        }

        /// <summary>
        /// Both ends are given as Euler angles, and the start rotation is applied before the first
        /// frame.
        /// </summary>
        public static IEnumerator RotateTo(Transform transform, Vector3 startRotation, Vector3 rotation, float animationTime)
        {
            var time = Time.time;
            var delta = Time.time - time;
            var endQuaternion = Quaternion.Euler(rotation);
            var startQuaternion = Quaternion.Euler(startRotation);
            transform.localRotation = startQuaternion;

            do
            {
                transform.localRotation = Quaternion.Lerp(startQuaternion, endQuaternion, delta / animationTime);
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < animationTime);

            transform.localRotation = endQuaternion;
        }

        /// <summary>
        /// Eases Euler angles rather than quaternions. Each frame's eased angles are turned back
        /// into a rotation with Quaternion.Euler.
        /// </summary>
        public static IEnumerator RotateTo(Transform transform, Vector3 rotation, float animationTime, Ease ease)
        {
            var time = Time.time;
            var delta = Time.time - time;
            // eulerAngles returns each axis in 0..360, so the change is wrapped per axis to the
            // shortest signed angle. For example, going from 350 to 10 gives 20 rather than -340.
            var startRotation = transform.localRotation.eulerAngles;
            var change = new Vector3(Mathf.DeltaAngle(startRotation.x, rotation.x), Mathf.DeltaAngle(startRotation.y, rotation.y), Mathf.DeltaAngle(startRotation.z, rotation.z));

            do
            {
                transform.localRotation = Quaternion.Euler(Equations.ChangeVector(delta, startRotation, change, animationTime, ease));
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < animationTime);

            // The final rotation comes from the requested angles, not start plus wrapped change.
            // The two can differ by multiples of 360 per axis but give the same orientation.
            transform.localRotation = Quaternion.Euler(rotation);
        }

        /// <summary>
        /// Here change is the plain difference and is not wrapped per axis, so from 350 to 10 the
        /// eased angle runs through -340 degrees. The path follows the numbers passed in.
        /// </summary>
        public static IEnumerator RotateTo(Transform transform, Vector3 startRotation, Vector3 rotation, float animationTime, Ease ease)
        {
            var time = Time.time;
            var delta = Time.time - time;
            var change = rotation - startRotation;
            transform.localRotation = Quaternion.Euler(startRotation);

            do
            {
                transform.localRotation = Quaternion.Euler(Equations.ChangeVector(delta, startRotation, change, animationTime, ease));
                delta = Time.time - time;
                yield return 0;
            }
            while (delta < animationTime);

            transform.localRotation = Quaternion.Euler(rotation);
        }

        /// <summary>
        /// Unscaled-time form of the explicit-start eased RotateTo, with the same unwrapped
        /// difference between rotateTo and rotateFrom.
        /// </summary>
        public static IEnumerator RotateRealTime(Transform transform, Vector3 rotateFrom, Vector3 rotateTo, float animationTime, Ease ease)
        {
            var time = Time.realtimeSinceStartup;
            var tranformationTime = Time.realtimeSinceStartup - time;
            var change = rotateTo - rotateFrom;
            transform.localRotation = Quaternion.Euler(rotateFrom);

            do
            {
                transform.localRotation = Quaternion.Euler(Equations.ChangeVector(tranformationTime, rotateFrom, change, animationTime, ease));
                tranformationTime = Time.realtimeSinceStartup - time;
                yield return 0;
            }
            while (tranformationTime < animationTime);

            transform.localRotation = Quaternion.Euler(rotateTo);
        }

        /// <summary>
        /// Reads sprite.color as the Lerp source every frame, so each frame closes a fraction of
        /// the remaining gap instead of following a straight line. A channel going from 0 to 1 with
        /// fractions 0.5 then 0.6 moves to 0.5, then 0.8. It is timed with
        /// Time.realtimeSinceStartup.
        /// </summary>
        public static IEnumerator LerpExSpriteToColor(exSprite sprite, Color color, float animationTime)
        {
            var time = Time.realtimeSinceStartup;
            var delta = 0f;

            do
            {
                sprite.color = Color.Lerp(sprite.color, color, delta / animationTime);
                delta = Time.realtimeSinceStartup - time;
                yield return 0;
            }
            while (delta < animationTime);

            sprite.color = color;
        }

        /// <summary>
        /// Same steps as LerpExSpriteToColor: current color as source, unscaled time, exact target
        /// at the end.
        /// </summary>
        public static IEnumerator LerpMeshColorRealTime(exSprite sprite, Color color, float animationTime)
        {
            var time = Time.realtimeSinceStartup;
            var delta = 0f;

            do
            {
                sprite.color = Color.Lerp(sprite.color, color, delta / animationTime);
                delta = Time.realtimeSinceStartup - time;
                yield return 0;
            }
            while (delta < animationTime);

            sprite.color = color;
        }

        /// <summary>
        /// Interpolates between fixed colors, so unlike the two methods above, the path does not
        /// depend on the sprite's color when each frame starts.
        /// </summary>
        public static IEnumerator LerpExSpriteColorRealTime(exSprite sprite, Color colorFrom, Color colorTo, float animationTime)
        {
            var time = Time.realtimeSinceStartup;
            var delta = 0f;

            do
            {
                sprite.color = Color.Lerp(colorFrom, colorTo, delta / animationTime);
                delta = Time.realtimeSinceStartup - time;
                yield return 0;
            }
            while (delta < animationTime);

            sprite.color = colorTo;
        }

        /// <summary>
        /// Eased color: change is colorTo - colorFrom, which Unity's Color subtracts per channel,
        /// alpha included. Each frame, Equations.ChangeColor maps elapsed time onto that change.
        /// </summary>
        public static IEnumerator LerpExSpriteColorRealTime(exSprite sprite, Color colorFrom, Color colorTo, float animationTime, Ease ease)
        {
            var time = Time.realtimeSinceStartup;
            var delta = 0f;
            var change = colorTo - colorFrom;

            do
            {
                sprite.color = Equations.ChangeColor(delta, colorFrom, change, animationTime, ease);
                delta = Time.realtimeSinceStartup - time;
                yield return 0;
            }
            while (delta < animationTime);

            sprite.color = colorTo;
        }

        /// <summary>
        /// Each frame passes one interpolated color to ParkingGame.Util.SetMeshColors for the whole
        /// mesh, then colorTo once the duration has elapsed.
        /// </summary>
        public static IEnumerator LerpMeshColorRealTime(Mesh mesh, Color colorFrom, Color colorTo, float animationTime)
        {
            var startTime = Time.realtimeSinceStartup;
            var delta = 0f;

            do
            {
                var color = Color.Lerp(colorFrom, colorTo, delta / animationTime);
                ParkingGame.Util.SetMeshColors(mesh, color);
                delta = Time.realtimeSinceStartup - startTime;
                yield return 0;
            }
            while (delta < animationTime);

            ParkingGame.Util.SetMeshColors(mesh, colorTo);
        }

        /// <summary>
        /// Its shape matches the four-argument (transform, from, to, duration) overloads of MoveTo,
        /// ScaleTo and RotateTo, so any of them can be passed to PingPongAnimation as a method
        /// group.
        /// </summary>
        public delegate IEnumerator AnimationDelegate(Transform transform, Vector3 valueFrom, Vector3 valueTo, float time);

        /// <summary>
        /// Loops forever and runs until stopped through the caller, for example with StopCoroutine
        /// or by disabling or destroying it. Yielding the Coroutine from caller.StartCoroutine
        /// makes each leg wait until the previous one finishes.
        /// </summary>
        public static IEnumerator PingPongAnimation(AnimationDelegate animation, Transform transform, Vector3 targetValue1, Vector3 targetValue2, float time, MonoBehaviour caller)
        {
            var from = targetValue1;
            var to = targetValue2;
            for (;;)
            {
                // Arguments go in as (to, from), so the first leg runs from targetValue2 to
                // targetValue1. After the swap below, the next leg runs from targetValue1 to
                // targetValue2, and the direction keeps alternating.
                yield return caller.StartCoroutine(animation(transform, to, from, time));
                // Vector3 == compares approximately, which is enough here because from only ever
                // holds one of the two inputs unchanged.
                if (from == targetValue1)
                {
                    from = targetValue2;
                    to = targetValue1;
                }
                else
                {
                    from = targetValue1;
                    to = targetValue2;
                }
            }
        }
    }
}
