/*
 * Draws a top-centred Menu button that loads the "Demo Menu" scene when clicked.
 */
using UnityEngine;
 
public class MenuButtonDemo : MonoBehaviour
{
    void OnGUI()
    {
        if (GUI.Button(new Rect(Screen.width / 2 - 30, 1f, 60, 45), "Menu"))
            Application.LoadLevel("Demo Menu");
   }
}
