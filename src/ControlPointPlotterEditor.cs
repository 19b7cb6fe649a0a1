/*
 * Abstract component base holding shared display settings: a label offset, group colours and a
 * point-gizmo switch.
 */
using UnityEngine;

public abstract class ControlPointPlotterEditor <T, U> : MonoBehaviour {
	public Vector3 labelOffset = Vector3.one * 2;
	
	public Color[] groupColor = new Color[] { Color.yellow, Color.cyan, Color.green, Color.magenta, Color.blue };
	
	public bool drawPointGizmos = true;
}
