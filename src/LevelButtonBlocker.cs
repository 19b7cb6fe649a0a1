/*
 * Component exposing a public SetBlocker method that takes one integer.
 */
using UnityEngine;

public class LevelButtonBlocker : MonoBehaviour 
{
	public void SetBlocker 
	(
		int i
	)
	{
	}
}
