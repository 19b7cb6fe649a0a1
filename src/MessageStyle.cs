/*
 * Holds the look of a message label, which MessageLabel.ApplyStyle applies: outline, text color
 * and an optional icon. Warning and Default are shared presets.
 */
using UnityEngine;

public class MessageStyle {
    public bool outline;
    public Color color;
    public MessageIcon icon;

    /// <summary>
    /// Presets are shared instances, so changing a field here changes it for every caller.
    /// </summary>
    public static MessageStyle Warning = new MessageStyle(Color.yellow, true, MessageIcon.Warning);

    public static MessageStyle Default = new MessageStyle();

    public MessageStyle() {
        color = Color.white;
        outline = true;
        icon = MessageIcon.None;
    }

    public MessageStyle(Color color, bool outline, MessageIcon icon = MessageIcon.None) {
        this.color = color;
        this.outline = outline;
        this.icon = icon;
    }
}
