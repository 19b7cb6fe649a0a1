/*
 * Shows a text bubble that sizes itself to its text, slides in and plays an idle animation, then
 * slides back out after a set time. A coroutine started by DisplayMessage ends the bubble on a
 * timer. Both hide methods stop that coroutine first, then either slide the bubble out or rewind
 * both animations.
 */
using System.Collections;
using UnityEngine;

public class MessageBubble : MonoBehaviour {
    public exSpriteBorder border;
    public exSpriteFont font;
    public GameObjectAnimation offscreenAnimation;
    public GameObjectAnimation idleAnimation;

    public Vector2 margin;

    public void DisplayMessage(string text, float duration) {
        font.text = text;

        font.Commit();

        // The font bounds are scaled by 10 into border units; for example, a text width of 12 with
        // margin.x 20 gives a border width of 140.
        border.width = font.boundingRect.width * 10 + margin.x;
        border.height = font.boundingRect.height * 10 + margin.y;

        var box = offscreenAnimation.GetComponent<Collider>() as BoxCollider;

        // Dividing by 10 maps the border size back to collider units, so a 140 wide border gives a
        // collider width of 14.
        box.size = new Vector3(border.width / 10f, border.height / 10f, 0f);

        offscreenAnimation.Play();
        idleAnimation.Play();

        StartCoroutine(DisplayBubble(text, duration));
    }

    public void HideMessage() {
        StopAllCoroutines();
        idleAnimation.Stop();
        offscreenAnimation.PlayReverse();
    }

    public void HideMessageImmediate() {
        StopAllCoroutines();
        idleAnimation.Rewind();
        offscreenAnimation.Rewind();
    }

    IEnumerator DisplayBubble(string text, float duration) {
        // The wait includes the slide-in time, so the bubble stays fully shown for the whole
        // duration.
        yield return new WaitForSeconds(duration + offscreenAnimation.animationTime);

        // Playing the offscreen animation in reverse here is what slides the bubble back out.
        offscreenAnimation.PlayReverse();

        idleAnimation.Stop();
    }

}
