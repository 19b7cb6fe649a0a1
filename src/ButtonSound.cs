/*
 * Plays the inherited sound each time the Button on the same GameObject fires ButtonDown.
 */
using UnityEngine;

public class ButtonSound : ObjectSound
{
    private Button button;

    protected void Awake()
    {
        button = GetComponent<Button>();
        if (button != null)
        {
            button.ButtonDown += HandleButtonDown;
        }
    }

    private void HandleButtonDown(Button button)
    {
        Play();
    }
}
