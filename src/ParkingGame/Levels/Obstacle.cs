/*
 * A level element with a collision penalty and an empty collision hook that subclasses can
 * override.
 */
using UnityEngine;
using ParkingGame;

namespace ParkingGame.Levels
{
    public class Obstacle : LevelElement
    {
        public float collisionPenalty;

        public virtual void ReactToCollision(Collision collision)
        {
        }
    }
}
