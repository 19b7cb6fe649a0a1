/*
 * Puts the camera height above and distance behind the target along world z, then aims it at the
 * target. LateUpdate runs after the target has moved in the frame. With the defaults and a target
 * at the origin, the camera sits at (0,10,-10) and looks down at 45 degrees.
 */
using UnityEngine;

public class SideScrollerCamera : MonoBehaviour {
	
	public GameObject target;
	public float distance = 10.0f;
	public float height = 10.0f;

	void Start () 
	{
		UpdateCamera();
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		UpdateCamera();
	}
	
	void UpdateCamera ()
	{

		if(target==null)
		{
			return;
		}

		transform.position = new Vector3 (target.transform.position.x, target.transform.position.y + height, target.transform.position.z - distance);
		transform.rotation = Quaternion.LookRotation (target.transform.position - transform.position);
	}
}
