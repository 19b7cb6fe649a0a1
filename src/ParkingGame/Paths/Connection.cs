using UnityEngine;

namespace ParkingGame.Paths
{
    /// <summary>
    /// Editor link between two path points; traffic points keep the ones before and after them.
    /// </summary>
    public class Connection : MonoBehaviour
    {
    }
}
