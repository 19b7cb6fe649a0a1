using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows on-screen messages on the MessageLabels under this object, one message per label. Each
/// message gets an id by which it can be stopped early.
/// </summary>
public class MessageDisplayManager : MonoBehaviour {
    public class Message {
        public int id;
        public Vector3 position;
        public string text;
    }

    private static MessageDisplayManager instance;

    private MessageLabel[] labels;
    private Dictionary<MessageLabel, Message> shownMessages = new Dictionary<MessageLabel, Message>();
    private int lastMessageId;

    public static MessageDisplayManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType(typeof(MessageDisplayManager)) as MessageDisplayManager;
            }

            return instance;
        }
    }

    /// <summary>
    /// Where a message without a position of its own appears.
    /// </summary>
    public Vector3 DefaultPosition {
        get { return transform.position; }
    }

    void Awake() {
        labels = GetComponentsInChildren<MessageLabel>(true);
        foreach (var label in labels) {
            label.AnimationFinished += message => HandleAnimationFinished(label, message);
        }
    }

    public int DisplayMessage(string text, MessageStyle style = null, float animationTime = 0.25f, float duration = 2f) {
        return DisplayMessage(text, style, DefaultPosition, animationTime, duration);
    }

    public int DisplayMessage(string text, float animationTime, float duration) {
        return DisplayMessage(text, null, animationTime, duration);
    }

    /// <summary>
    /// Uses a free label; with none free, the oldest message gives way.
    /// </summary>
    public int DisplayMessage(string text, MessageStyle style, Vector3 position, float animationTime, float duration) {
        MessageLabel label = null;
        foreach (var candidate in labels) {
            if (!shownMessages.ContainsKey(candidate)) {
                label = candidate;
                break;
            }

            if (label == null || shownMessages[candidate].id < shownMessages[label].id) {
                label = candidate;
            }
        }

        if (shownMessages.ContainsKey(label)) {
            label.StopAnimation();
        }

        var message = new Message { id = ++lastMessageId, position = position, text = text };
        shownMessages[label] = message;
        label.ApplyStyle(style ?? MessageStyle.Default);
        label.StartAnimation(duration, animationTime, message);
        return message.id;
    }

    /// <summary>
    /// Ids of messages already gone are ignored.
    /// </summary>
    public void StopMessageDisplay(int messageId) {
        MessageLabel label = null;
        foreach (var shown in shownMessages) {
            if (shown.Value.id == messageId) {
                label = shown.Key;
            }
        }

        if (label != null) {
            label.StopAnimation();
        }
    }

    void HandleAnimationFinished(MessageLabel label, Message message) {
        Message shown;
        if (shownMessages.TryGetValue(label, out shown) && shown == message) {
            shownMessages.Remove(label);
        }
    }
}
