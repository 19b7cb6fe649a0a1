using System.Collections.Generic;
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// A crossing of lane groups. It runs the traffic lights with the light times of the
    /// TrafficManager (Top and Bottom get green first, then Left and Right) and admits cars: a car
    /// enters when its light is green, or it turns right on red where allowed, and no car on the
    /// crossing drives across its way. Cars refused wait in waitingCars until they may enter.
    /// </summary>
    public class TrafficCrossing : MonoBehaviour
    {
        /// <summary>
        /// Size of the crossing: x across from Left to Right, y from Top to Bottom.
        /// </summary>
        public Vector2 connectionRange = new Vector2(20, 20);
        public bool useLights = true;

        public List<TrafficCarBehaviour> carsOnCrossroad = new List<TrafficCarBehaviour>();
        public List<TrafficCarBehaviour> waitingCars = new List<TrafficCarBehaviour>();

        // Side each car came from, kept from its last request here.
        private Dictionary<TrafficCarBehaviour, CrossroadSide> _carSides = new Dictionary<TrafficCarBehaviour, CrossroadSide>();

        private void Update()
        {
            for (int i = 0; i < waitingCars.Count; i++)
            {
                if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
                    return;

                if (CanEnter(waitingCars[i]))
                {
                    Admit(waitingCars[i]);
                    i--;
                }
            }
        }

        /// <summary>
        /// True when the car, coming from the crossing end of group, may drive on; it is then on the
        /// crossing. Otherwise it waits and is told by NotifyIsGreenLight when it may go.
        /// </summary>
        public bool IsCrossroadFree(TrafficLineGroup group, TrafficCarBehaviour car)
        {
            if (carsOnCrossroad.Contains(car))
                return true;

            _carSides[car] = group.incomingSide;

            if (CanEnter(car))
            {
                Admit(car);
                return true;
            }

            if (!waitingCars.Contains(car))
                waitingCars.Add(car);
            car.WaitingOnCrossroad = true;
            return false;
        }

        public void RemoveCarFromCrossRoad(TrafficCarBehaviour car)
        {
            carsOnCrossroad.Remove(car);
            car.OnCrossroad = false;
        }

        public void RemoveCarFromWaiting(TrafficCarBehaviour car)
        {
            waitingCars.Remove(car);
            car.WaitingOnCrossroad = false;
            car.WaitingFor = null;
        }

        /// <summary>
        /// Green for the side: the first half of the double cycle belongs to Top and Bottom, the
        /// second to Left and Right, each green, then yellow, then all red.
        /// </summary>
        public bool IsGreenLight(CrossroadSide side)
        {
            TrafficManager manager = TrafficManager.Instance;
            float time = GameManager.Instance.ElapsedTime % (manager.TotalLightsTimeCycle * 2);
            int greenSides = time < manager.TotalLightsTimeCycle ? 0 : 1;

            return (int)side % 2 == greenSides && time % manager.TotalLightsTimeCycle < manager.greenLightTime;
        }

        private bool CanEnter(TrafficCarBehaviour car)
        {
            CrossroadSide side = _carSides[car];

            if (useLights && !IsGreenLight(side) &&
                !(TrafficManager.Instance.allowsGoRightOnRed && car.CarTurnDirection == Direction.Right))
                return false;

            for (int i = 0; i < carsOnCrossroad.Count; i++)
            {
                if (Conflicts(side, car.CarTurnDirection, _carSides[carsOnCrossroad[i]], carsOnCrossroad[i].CarTurnDirection))
                {
                    car.WaitingFor = carsOnCrossroad[i];
                    return false;
                }
            }

            return true;
        }

        private void Admit(TrafficCarBehaviour car)
        {
            RemoveCarFromWaiting(car);
            carsOnCrossroad.Add(car);
            car.OnCrossroad = true;
            car.NotifyIsGreenLight();
        }

        /// <summary>
        /// Ways across cross unless the cars come from one side, both turn right into different
        /// sides, or they come from opposite sides and neither, or both, turn left.
        /// </summary>
        private static bool Conflicts(CrossroadSide sideA, Direction directionA, CrossroadSide sideB, Direction directionB)
        {
            if (sideA == sideB)
                return false;

            int exitA = ExitSide(sideA, directionA);
            if (exitA != -1 && exitA == ExitSide(sideB, directionB))
                return true;

            if (directionA == Direction.Right || directionB == Direction.Right)
                return false;

            if (((int)sideA + 2) % 4 == (int)sideB)
                return (directionA == Direction.Left) != (directionB == Direction.Left);

            return true;
        }

        private static int ExitSide(CrossroadSide side, Direction direction)
        {
            switch (direction)
            {
                case Direction.Right:
                    return ((int)side + 1) % 4;
                case Direction.Straight:
                    return ((int)side + 2) % 4;
                case Direction.Left:
                    return ((int)side + 3) % 4;
            }
            return -1;
        }
    }
}
