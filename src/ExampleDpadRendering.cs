/*
 * Moves and shows the base and knob objects of a DynamicDpad while it has a touch, and hides both
 * when it has none. SetActive is called only when an object's active state differs from HasTouch.
 */
using UnityEngine;

public class ExampleDpadRendering : MonoBehaviour {
	
	public DynamicDpad dynamicDpad;
	public GameObject dpad;
	public GameObject dpadKnob;
	
	void Update () {
		
		if(dynamicDpad!=null)
		{
			if(dynamicDpad.HasTouch)
			{
				if(dpad!=null)
				{
					// The object's current z is passed in, so it keeps its depth while its x and y
					// follow the touch.
					dpad.transform.position = dynamicDpad.GetWorld(dpad.transform.position.z);
					if(dpad.gameObject.activeInHierarchy!=dynamicDpad.HasTouch)
					{
						dpad.SetActive(dynamicDpad.HasTouch);
					}
				}
				
				if(dpadKnob!=null)
				{
					dpadKnob.transform.position = dynamicDpad.GetKnobWorld(dpadKnob.transform.position.z);
					if(dpadKnob.gameObject.activeInHierarchy!=dynamicDpad.HasTouch)
					{
						dpadKnob.SetActive(dynamicDpad.HasTouch);
					}
				}
			}
			else
			{
				if(dpad!=null && dpad.gameObject.activeInHierarchy!=dynamicDpad.HasTouch)
				{
					dpad.SetActive(dynamicDpad.HasTouch);
				}
				
				if(dpadKnob!=null && dpadKnob.gameObject.activeInHierarchy!=dynamicDpad.HasTouch)
				{
					dpadKnob.SetActive(dynamicDpad.HasTouch);
				}
			}	
		}		
	}
}
