using UnityEngine;

public class IgnorParentScale : MonoBehaviour {

	Vector3 localScale;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
		if(transform.parent != null)
		{
			// Below 0.01 the inverse scale would grow huge, so the child collapses to zero width
			// instead.
			if(transform.parent.localScale.x > 0.01f)
			{
				// Cancels only the parent's x scale: a parent x of 4 gives the child 0.25.
				transform.localScale = new Vector3(1.0f/transform.parent.localScale.x,1,1);
			}
			else
			{
				transform.localScale = new Vector3(0,1,1);
			}
		}
	}
}
