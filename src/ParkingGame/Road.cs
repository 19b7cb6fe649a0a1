using UnityEngine;

namespace ParkingGame
{
    /// <summary>
    /// The road surface of the scene; its height is the ground the placement helpers snap to.
    /// </summary>
    public class Road : MonoBehaviour
    {
        private static Road instance;

        public static Road Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<Road>();
                }
                return instance;
            }
        }
    }
}
