/*
 * Adds nothing to the base helper, so it keeps the default renderer-based ground offset.
 */
using UnityEngine;

namespace ParkingGame
{
    public class FixedHeightMovementHelper : MovementHelper
    {
    }
}
