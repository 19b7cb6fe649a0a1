using UnityEngine;

/// <summary>
/// The end screen's medals, one per star, shown instead of the plain stars when present.
/// </summary>
public class StarsVisualization : MonoBehaviour
{
    public GameObjectAnimation[] medals;
}
