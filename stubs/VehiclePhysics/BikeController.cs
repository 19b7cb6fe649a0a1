// Stand-in for the vehicle-physics asset's BikeController: the bike's steering (-1..1), as the CarController that
// drives the bike turns it.
using UnityEngine;

public class BikeController : MonoBehaviour
{
    public float steering
    {
        get
        {
            CarController controller = GetComponent<CarController>();
            return controller != null ? controller.steering : 0f;
        }
    }
}
