/*
 * Copies the attached renderer's world-space bounds into a public field on Start and on each
 * Update, edit mode included.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshSizeDisplay : MonoBehaviour
{
    public Bounds rendererBounds;

    void Start()
    {
        rendererBounds = GetComponent<Renderer>().bounds;
    }

    void Update()
    {
        rendererBounds = GetComponent<Renderer>().bounds;
    }
}
