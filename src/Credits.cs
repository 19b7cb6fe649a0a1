using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ParkingGame;

public class Credits : MonoBehaviour
{
  public Transform parent; //Credits Container
  public float hidingDistance; //Distance where text will literally vanish
  public float creditsSpeed = 10f; // Speed of text moving
  List<exSpriteFont> lines = new List<exSpriteFont>(); // List of fonts to register for alpha content
  public Vector2 visibleArea = new Vector2(202.6f, 153.6f); // Basically-  display region
  private Bounds bounds; 
  bool isPlaying = false; // Checks if credits are playing

  void Start()
  {
    // Both handlers must be removed in OnDestroy, or MenuManager keeps calling into a destroyed
    // object.
    MenuManager.Instance.MenuOpened += HandleMenuManagerInstanceMenuOpened;
    MenuManager.Instance.MenuClosed += HandleMenuManagerInstanceMenuClosed;
	InitCredits();
    ResetPosition();
    UpdateCreditsColor();
  }

  void OnDestroy()
  {
    MenuManager.Instance.MenuOpened -= HandleMenuManagerInstanceMenuOpened;
    MenuManager.Instance.MenuClosed -= HandleMenuManagerInstanceMenuClosed;
  }

  void HandleMenuManagerInstanceMenuClosed(MenuWindow obj)
  {
    StopCredits();
    ResetPosition();
    UpdateCreditsColor();
  }
  
  /* This function will init CreditsText and order them by y pos, top first and bottom last, so no text is missed*/
  void InitCredits()
  {
	lines = GetComponentsInChildren<exSpriteFont>().ToList();
    // Sorted highest first, so the last entry is the lowest line, and its leaving the top edge is
    // what stops the roll.
    lines = lines.OrderBy(x => -x.transform.position.y).ToList();
  }

  void HandleMenuManagerInstanceMenuOpened(MenuWindow obj)
  {
    // Only the window named exactly "Credits" starts the roll.
    if (obj.name == "Credits")
    {
      StartCredits();
    }
  }

  /* Starts the credits roll*/
  void StartCredits()
  {
    Debug.Log("STARTING CREDITS ROLL");
    ResetPosition();
    isPlaying = true;
  }
  
  /* Resets the position of CreditsText to top of screen*/
  void ResetPosition()
  {
    if (gameObject && parent != null)
    {
      // Places the container half the visible height below this object, keeping its own z. With
      // the default 153.6 that is y = -76.8.
      Vector3 localPos = (-Vector3.up * visibleArea.y) / 2;
      localPos.z = parent.transform.localPosition.z;
      parent.transform.localPosition = localPos;
    }
  }

  /* Stop movement*/
  void StopCredits()
  {
    isPlaying = false;
  }

  void Update()
  {
	//Arbitary Bounds for detecting when to alpha
    bounds = new Bounds(transform.position, visibleArea);
    if (isPlaying)
    {
      MoveCredits();
      UpdateCreditsColor();
    }
  }

  /* For debugging bounds with editor mode*/
  public void OnDrawGizmos()
  {
    Util.DrawBounds(bounds, Color.red);
  }

  /* Moves CreditsText Container */
  void MoveCredits()
  {
    parent.transform.localPosition = parent.transform.localPosition + Vector3.up * Time.deltaTime * creditsSpeed;
  }

  void UpdateCreditsColor()
  {
    for (int i = 0; i < lines.Count; i++)
    {
      if (lines[i] != null)
      {
        /*Checking when to stop showing CreditsText*/
        Vector3 curPos = lines[i].transform.position;
        // A line whose top is past the upper edge is hidden. Once the lowest line gets there, the
        // roll stops.
        if (curPos.y + lines[i].GetComponent<Renderer>().bounds.extents.y > bounds.max.y)
        {
          SetTextAlpha(lines[i], 0);
          if (i == lines.Count - 1)
            StopCredits();
        }
        else
        {
          curPos = lines[i].transform.position;
          // Within hidingDistance of the top the alpha rises with the gap, for example a 5 unit
          // gap with hidingDistance 20 gives 0.25.
          if (curPos.y + lines[i].GetComponent<Renderer>().bounds.extents.y > bounds.max.y - hidingDistance)
          {
            Vector3 curPos2 = lines[i].transform.position;
            float distance = Mathf.Abs(curPos2.y + lines[i].GetComponent<Renderer>().bounds.extents.y - bounds.max.y);
            // Zero hidingDistance means a hard cut instead of a fade, and avoids dividing by zero.
            if (hidingDistance == 0)
              SetTextAlpha(lines[i], 0);
            else
              SetTextAlpha(lines[i], (distance) / hidingDistance);
          }
          else
          {
            curPos = lines[i].transform.position;
            // Fully opaque only when the bottom is more than hidingDistance above the lower edge.
            // The lower band fades the same way, and a line below it is hidden.
            if (curPos.y - lines[i].GetComponent<Renderer>().bounds.extents.y > bounds.min.y + hidingDistance)
            {
              SetTextAlpha(lines[i], 1);
            }
            else
            {
              curPos = lines[i].transform.position;
              if (curPos.y - lines[i].GetComponent<Renderer>().bounds.extents.y > bounds.min.y)
              {
                Vector3 curPos2 = lines[i].transform.position;
                float distance = Mathf.Abs(curPos2.y - lines[i].GetComponent<Renderer>().bounds.extents.y - bounds.min.y);
                if (hidingDistance == 0)
                  SetTextAlpha(lines[i], 0);
                else
                  SetTextAlpha(lines[i], distance / hidingDistance);
              }
              else
                SetTextAlpha(lines[i], 0);
            }
          }
        }
      }
    }
  }

  /*Function for setting alpha of text*/
  void SetTextAlpha(exSpriteFont font, float alpha)
  {
    Color color = font.topColor;
    // Alpha is written only when it changes, so an unchanged line is not reassigned every frame.
    if (color.a != alpha)
    {
      color.a = alpha;
      font.topColor = color;
    }

    color = font.botColor;
    if (color.a != alpha)
    {
      color.a = alpha;
      font.botColor = color;
    }
  }
}
