using UnityEngine;
using System.Collections.Generic;

public class Credit : MonoBehaviour
{
  public exSpriteFont title; //Title of Credit
  public exSpriteFont person; //Name of Person
  public float lineSpacing;

  private exSpriteFont[] people;
  private CreditData data;

  public CreditData Data
  {
    get
    {
      return data;
    }
    // Setting Data rebuilds Lines from scratch: the title first, then one new instance of person
    // for each name.
    set
    {
      if (Lines == null)
        Lines = new List<exSpriteFont>();
      else
        Lines.Clear();

      data = value;
      title.text = data.title;

      // An empty people array leaves Lines holding only the title.
      people = new exSpriteFont[data.people.Length];

      Lines.Add(title);

      title.ForceUpdateMesh(title.meshFilter.sharedMesh);
      for (int i = 0; i < data.people.Length; i++)
      {
        people[i] = Instantiate(person); //Creates new person
        people[i].text = data.people[i]; //Edits text to become name of person
        people[i].ForceUpdateMesh(people[i].meshFilter.sharedMesh);
        // Each name sits the line above's half-height plus its own half-height plus lineSpacing
        // below the line above (the title for the first name), so the names form a list.
        people[i].transform.position = Lines[i].transform.position + (Lines[i].GetComponent<Renderer>().bounds.extents.y + people[i].GetComponent<Renderer>().bounds.extents.y + lineSpacing) * -Vector3.up;
        Lines.Add(people[i]);
      }
    }
  }

  public List<exSpriteFont> Lines { get; private set; }

  /// <summary>
  /// Union of every line's renderer bounds, or an empty Bounds at the origin when there are no
  /// lines. Reading this before Data is set throws because Lines is still null.
  /// </summary>
  public Bounds Bounds
  {
    get
    {
      Bounds result = new Bounds();

      if (Lines.Count > 0)
        result = Lines[0].GetComponent<Renderer>().bounds;

      for (int i = 1; i < Lines.Count; i++)
        result.Encapsulate(Lines[i].GetComponent<Renderer>().bounds);
      
      return result;
    }
  }
}
