/*
 * Slides an object between a show position, taken from where it sits at Awake, and a hide position
 * worked out from the inspector settings, in world or local space. Show and Hide pick the target
 * and enable the component, and Update then moves toward that target each frame. When it gets
 * within 0.03 units it snaps to the target and disables itself. After Awake, TranslateObject keeps
 * the stored targets in step with the moved transform.
 */
using UnityEngine;

public class GuiTranslateObject : MonoBehaviour
{
	public bool useLocalPos;
	public Vector3 hideOrDeltaPos;
	public bool delta;
	
	public bool hideAtAwake;
	public bool showAnimAtAwake;
	public bool disableObjectAfterHide;
	
	public bool is3D;
	
	public float speed = 0.5f;
	[HideInInspector]
	public Vector3 showPosLocal;
	[HideInInspector]
	public Vector3	hidePosLocal;
	
	[HideInInspector]
	public bool 	show;
	Vector3 	showPos;
	Vector3 	hidePos;
	Transform	trans;
	float		tmpTime;
	float		deltaTime;
	
	bool awaked = false;
	
	void  Awake ()
	{
		Debug.Log("GuiTranslateObject");
		awaked = true;
		
		trans			= transform;
		showPos 		= trans.position;	
		showPosLocal	= trans.localPosition;
		
		if(useLocalPos)
		{
			if(delta)
				hidePos = showPosLocal + hideOrDeltaPos;
			else
				hidePos	= hideOrDeltaPos;
			
			// Outside 3D mode only x and y slide, because the hide point keeps the show depth.
			if(!is3D)
				hidePos.z	= showPosLocal.z;
			
			if(hideAtAwake)
			{
				show 				= false;
				trans.localPosition = hidePos;
			}
			// Keeps Update idle until Show or Hide is called; showAnimAtAwake enables it again
			// through Show.
			enabled = false;
			
			if(showAnimAtAwake)
			{
				trans.localPosition = hidePos;
				Show();
			}
		}
		else
		{
			if(delta)
				hidePos = showPos + hideOrDeltaPos;
			else
				hidePos	= hideOrDeltaPos;
			
			if(!is3D)
				hidePos.z	= showPos.z;
			
			if(hideAtAwake)
			{
				show 			= false;
				trans.position 	= hidePos;
			}
			enabled = false;
			
			if(showAnimAtAwake)
			{
				trans.position = hidePos;
				Show();
			}
		}
		
		hidePosLocal = hidePos;
	}
	
	public void TranslateObject(Vector3 del)
	{
		// Before Awake nothing is stored yet, so only the transform moves.
		if(awaked)
		{
			showPos	+= del;
			showPosLocal	+= del;
			hidePos	+= del;
		}
		transform.Translate(del);
	}
	
	public void	Show()
	{
		tmpTime = Time.realtimeSinceStartup;
		
		show 	= true;
		enabled = true;
	}
	
	public void	Hide()
	{
		tmpTime = Time.realtimeSinceStartup;
		
		show 	= false;
		enabled = true;
	}
	
	
	void  Update ()
	{
		// The lerp factor is real time since the last Show or Hide, not frame time, so it grows
		// every frame. With speed 0.5, after 2 seconds the factor is 1 and the object lands on the
		// target.
		deltaTime = Time.realtimeSinceStartup - tmpTime;
		
		if(useLocalPos)
		{
			if(show)
			{
				if(Vector3.Distance(trans.localPosition, showPosLocal) > 0.03f)
					trans.localPosition = Vector3.Lerp(trans.localPosition, showPosLocal, deltaTime * speed);
				else
				{		
					trans.localPosition = showPosLocal;
					enabled = false;
				}
			}
			else
			{
				if(Vector3.Distance(trans.localPosition, hidePos) > 0.03f)
					trans.localPosition = Vector3.Lerp(trans.localPosition, hidePos, deltaTime * speed);
				else
				{
					trans.localPosition = hidePos;
					enabled = false;
					
					if(disableObjectAfterHide)
						gameObject.SetActive(false);
				}
			}
		}
		else
		{
			if(show)
			{
				if(Vector3.Distance(trans.position, showPos) > 0.03f)
					trans.position = Vector3.Lerp(trans.position, showPos, deltaTime * speed);
				else
				{		
					trans.position = showPos;
					enabled = false;
				}
			}
			else
			{
				if(Vector3.Distance(trans.position, hidePos) > 0.03f)
					trans.position = Vector3.Lerp(trans.position, hidePos, deltaTime * speed);
				else
				{
					trans.position = hidePos;
					enabled = false;
					
					if(disableObjectAfterHide)
						gameObject.SetActive(false);
				}
			}
		}
	}	
	
	/// <summary>
	/// Relies on trans being set in Awake; it snaps to the show position and stops any animation.
	/// </summary>
	public void FixShowPos()
	{
		if(useLocalPos)
			trans.localPosition = showPosLocal;
		else
			trans.position = showPos;
		enabled = false;
	}

}
