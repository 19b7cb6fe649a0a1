/*
 * Animates one message label at a time. StartAnimation places and fills the label, moves the
 * current icon to the left of the text, and starts a coroutine. That coroutine scales the label
 * open, waits, scales it shut, hides it and raises AnimationFinished with the message. ApplyStyle
 * has to run before StartAnimation, since SetIconPlacement uses the icon it picks. StopAnimation
 * ends the sequence early but still raises the event, and game over only disables the renderer.
 */
using System;
using System.Collections;
using AnimationContainers;
using ParkingGame.Gameplay;
using UnityEngine;

public class MessageLabel : MonoBehaviour {
    public GameObject[] icons;
    public Label label;

    /// <summary>
    /// Set by ApplyStyle; it is null when the style has no icon or its slot is empty, and no icon
    /// is then placed.
    /// </summary>
    private GameObject activeIcon;

    private MessageDisplayManager.Message message;

    Label Label {
        get {
            if (label == null) {
                label = GetComponent<Label>();
            }

            return label;
        }
    }

    void Start() {
        GameManager.Instance.GameFinished += HandleGameOver;
    }

    public void HideAllIcons() {
        foreach (var item in icons) {
            item.SetActive(false);
        }
    }

    public void ApplyStyle(MessageStyle style) {
        Label.SpriteFont.useOutline = style.outline;

        Label.SpriteFont.botColor = style.color;
        Label.SpriteFont.topColor = style.color;

        // The MessageIcon value is the index into icons; an unassigned slot tests false and leaves
        // no active icon.
        if (style.icon != MessageIcon.None && icons[(int)style.icon]) {
            activeIcon = icons[(int)style.icon];

            activeIcon.SetActive(true);
        } else {
            activeIcon = null;
        }
    }

    void SetIconPlacement() {
        if (activeIcon != null) {
            // The mesh is rebuilt first so the renderer bounds match the new text before they are
            // measured.
            Label.SpriteFont.UpdateMesh(Label.SpriteFont.meshFilter.sharedMesh);

            var localPosition = activeIcon.transform.localPosition;
            var bounds = Label.SpriteFont.GetComponent<Renderer>().bounds;

            Vector3 extents = bounds.extents;
            // With text extents 3 and icon extents 0.5, x becomes -3.5, so the icon sits that far
            // left of the label's origin.
            localPosition.x = -(extents.x + activeIcon.GetComponent<Renderer>().bounds.extents.x);
            activeIcon.transform.localPosition = localPosition;
        }
    }

    IEnumerator DisplayMessageFor(object param) {
        // StartCoroutine by name passes only one object, so animTime and duration arrive packed in
        // this array.
        var pars = (float[])param;

        var animTime = pars[0];
        var duration = pars[1];

        // Scaling Y to zero first lets the label grow open vertically.
        transform.localScale = new Vector3(1f, 0f, 1f);

        yield return StartCoroutine(transform.ScaleToRealTime(Vector3.one, animTime, Ease.EaseOutElastic));

        yield return StartCoroutine(ParkingGame.Util.WaitForSecondsRealTime(duration));

        yield return StartCoroutine(transform.ScaleToRealTime(new Vector3(1f, 0f, 1f), animTime, Ease.EaseInElastic));

        GetComponent<Renderer>().enabled = false;

        HideAllIcons();

        OnAnimationFinished(message);
    }

    void HandleGameOver() {
        GetComponent<Renderer>().enabled = false;
    }

    public event Action<MessageDisplayManager.Message> AnimationFinished;

    void OnAnimationFinished(MessageDisplayManager.Message message) {
        if (AnimationFinished != null) {
            AnimationFinished(message);
        }
    }

    public void StartAnimation(float duration, float animationTime, MessageDisplayManager.Message message) {
        this.message = message;

        GetComponent<Renderer>().enabled = true;

        transform.position = message.position;

        Label.Text = message.text;

        SetIconPlacement();

        // The coroutine is started by name so that StopCoroutine("DisplayMessageFor") in
        // StopAnimation can cancel it.
        StartCoroutine("DisplayMessageFor", new[] { animationTime, duration });
    }

    public void StopAnimation() {
        // The event fires before the coroutine stops, even if no animation is running.
        OnAnimationFinished(message);
        StopCoroutine("DisplayMessageFor");
        GetComponent<Renderer>().enabled = false;
        HideAllIcons();
    }
}
