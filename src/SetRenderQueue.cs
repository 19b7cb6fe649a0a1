/*
 * In Awake, assigns the values in m_queues to the renderer's materials by index, stopping at
 * whichever array is shorter.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour {
	[SerializeField]
	protected int[] m_queues = new int[]{3000};

	protected void Awake() {
		// Renderer.materials returns per-object material instances, so the new queue values do not
		// reach other objects that share the material.
		Material[] materials = GetComponent<Renderer>().materials;
		
		for( int i = 0 ; (i < materials.Length) && (i < m_queues.Length) ; ++i )
		{
			materials[i].renderQueue = m_queues[i];
		}
	}
}
