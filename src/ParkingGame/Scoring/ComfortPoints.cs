/*
 * Keeps a running comfort score for one driving session. OnVehicleLoaded, raised by GameManager,
 * resets the score to startPoints and clears the per-session flags. Gameplay code then calls
 * IncreasePoints or DecreasePoints with a category and a multiplier. Each call shows a coloured
 * message and clamps the score, and reaching minPoints starts the failed end-game animation.
 * Vehicle collisions become crash penalties at most once per nextPenalityTimeForCrash. The
 * bus-stop cutscene hides HUD objects and turns the camera, then either ends the game or restores
 * the view and shows the door button.
 */
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.Waypoints;
using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Scoring
{
    public class ComfortPoints : MonoBehaviour
    {
        public enum ComfortPointsType
        {
            Doors,
            Crossroad,
            Speed,
            Sign,
            Braking,
            Crash,
            Waypoint,
            Seatbelt,
            Blinkers,
            DoubleLine,
            HeadLights,
            Wipers
        }

        /// <summary>
        /// Cached singleton, looked up lazily by Instance; it stays null while no ComfortPoints
        /// exists in the scene.
        /// </summary>
        private static ComfortPoints _instance;

        public float startPoints = 500;
        public float minPoints = 0;
        public float maxPoints = 1000;

        /// <summary>
        /// In each Vector2, x is added by IncreasePoints and y is added by DecreasePoints, so y is
        /// negative. For example, doorsPoints (40, -40) gives +40 for closed doors and -40 when
        /// they are not closed.
        /// </summary>
        public Vector2 doorsPoints = new Vector2(40, -40);
        public Vector2 crossroadPoints = new Vector2(40, -40);
        public Vector2 speedPoints = new Vector2(5, -40);
        public Vector2 signPoints = new Vector2(40, -40);
        public Vector2 waypointPoints = new Vector2(40, -10);
        public Vector2 blinkersPoints = new Vector2(40, -40);
        public Vector2 seatbeltPoints = new Vector2(40, -40);
        public Vector2 headLightsPoints = new Vector2(40, -40);
        public Vector2 wipersPoints = new Vector2(40, -40);

        /// <summary>
        /// Penalty-only categories use one value, added by DecreasePoints.
        /// </summary>
        public float crashPoints = -40;
        public float doubleLinePoints = -40;

        public float nextPenalityTimeForSpeed = 5;
        public float nextRewardTimeForSpeed = 5;
        public float allowedSpeedExced = 5;

        public float nextPenalityTimeForSeatbelt = 5;

        public float nextPenalityTimeForHeadlights = 10;

        public float nextPenalityTimeForWipers = 10;

        public float nextPenalityTimeForDoubleLine = 5;

        public float allowedTimeForExceededSpeed = 1f;

        public float defaultSpeedLimit = 90.0f;


        [HideInInspector]
        public float safeBrakingSpeed = 2;

        [HideInInspector]
        public float nextPenalityTimeForBrake = 2;

        [HideInInspector]
        public float brakingPoints = -40;

        public float nextPenalityTimeForCrash = 2f;
        /// <summary>
        /// ElapsedTime of the last crash that was counted; other crashes within
        /// nextPenalityTimeForCrash of it are ignored.
        /// </summary>
        private float _lastCrashTime = 0;

        private MessageStyle penalityStyle = new MessageStyle(Color.red, true);
        private MessageStyle bonusStyle = new MessageStyle(Color.green, true);

        /// <summary>
        /// Lazily found on first access and then reused; it returns null if the scene has no
        /// ComfortPoints.
        /// </summary>
        public static ComfortPoints Instance {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(ComfortPoints)) as ComfortPoints;
                }
                return _instance;
            }
        }

        public float currentPoints;
        public float CurrentBrakingValue { get; set; }
        public float NextBusStopTime { get; set; }
        public ChangeDoorCommand ChangeDoorButton { get; set; }

        [HideInInspector]
        public bool trackBraking;

        [HideInInspector]
        public AnimationCurve brakeTimeAllowed;

        [HideInInspector]
        public bool contantCurveTimeCalculate;

        public GameObject[] objectsToDisableOnCutScene;

        public bool Seatbelts { get; set; }
        public bool SeatbeltBonusGranted { get; set; }
        public bool HeadLights { get; set; }
        public bool HeadLightsBonusGranted { get; set; }
        private bool _wipers;

        /// <summary>
        /// The setter also pushes the state to the "IsOn" bool of the inside and outside wiper
        /// animators. When a vehicle exists it must be a Car, since the cast throws otherwise.
        /// </summary>
        public bool Wipers
        {
            get
            {
                return _wipers;
            }
            set
            {
                _wipers = value;

                if (GameManager.Instance.Vehicle != null)
                {
                    Car car = (Car)GameManager.Instance.Vehicle;

                    if (car.insideWipers != null)
                    {
                        car.insideWipers.SetBool("IsOn", _wipers);
                    }

                    if (car.outsideWipers != null)
                    {
                        car.outsideWipers.SetBool("IsOn", _wipers);
                    }
                }
            }
        }

        public bool WipersBonusGranted { get; set; }

        /// <summary>
        /// Subscribes to vehicle loading and finds the door button by object name. The button is
        /// hidden until a bus-stop cutscene enables it again.
        /// </summary>
        void Start()
        {
            GameManager.Instance.VehicleLoaded += OnVehicleLoaded;
            var changeDoorButton = GameObject.Find("ChangeDoorButton");

            if (changeDoorButton != null)
            {
                ChangeDoorButton = changeDoorButton.GetComponent<ChangeDoorCommand>();
                if (ChangeDoorButton != null)
                {
                    ChangeDoorButton.gameObject.SetActive(false);
                }
            }
        }

        void OnDestroy()
        {
            GameManager.Instance.VehicleLoaded -= OnVehicleLoaded;
        }

        /// <summary>
        /// Resets all per-vehicle state, and the crash handler is attached to each newly loaded
        /// vehicle. StopAllCoroutines cancels a bus-stop cutscene that is still running. Wipers is
        /// set through its setter so the animators are switched off too.
        /// </summary>
        void OnVehicleLoaded()
        {
            currentPoints = startPoints;
            GameManager.Instance.Vehicle.VehicleCollision += OnVehicleCrashed;
            if (ChangeDoorButton != null)
            {
                ChangeDoorButton.DoorsOpened = false;
                ChangeDoorButton.gameObject.SetActive(false);
            }
            SetupHUDForCutscene(false);
            StopAllCoroutines();
            Seatbelts = false;
            SeatbeltBonusGranted = false;
            HeadLights = false;
            HeadLightsBonusGranted = false;
            Wipers = false;
            WipersBonusGranted = false;
            // Because the crash time starts at 0, with nextPenalityTimeForCrash 2 a crash at
            // ElapsedTime 1.5 is ignored (1.5 < 0 + 2). One at 3 is counted, and the next is
            // counted only from 5.
            _lastCrashTime = 0;
        }

        void OnVehicleCrashed(Collision collision)
        {
            if (GameManager.Instance.ElapsedTime >= _lastCrashTime + nextPenalityTimeForCrash)
            {
                _lastCrashTime = GameManager.Instance.ElapsedTime;
                DecreasePoints(ComfortPointsType.Crash);
            }
        }

        /// <summary>
        /// Adds the x value times the multiplier and shows a green message. For Seatbelt,
        /// HeadLights and Wipers it also sets the matching granted flag. Braking, Crash and
        /// DoubleLine have no case here and change nothing. Example: Speed with multiplier 2 adds 5
        /// * 2 = 10.
        /// </summary>
        public void IncreasePoints(ComfortPointsType type, float multipler = 1)
        {
            switch (type)
            {
                case ComfortPointsType.Doors:
                    currentPoints += doorsPoints.x * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Closed doors", bonusStyle);
                    break;
                case ComfortPointsType.Crossroad:
                    currentPoints += crossroadPoints.x * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Green lights", bonusStyle);
                    break;
                case ComfortPointsType.Speed:
                    currentPoints += speedPoints.x * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Good speed", bonusStyle);
                    break;
                case ComfortPointsType.Sign:
                    currentPoints += signPoints.x * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Road sign", bonusStyle);
                    break;
                case ComfortPointsType.Waypoint:
                    currentPoints += waypointPoints.x * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("On time", bonusStyle);
                    break;
                case ComfortPointsType.Seatbelt:
                    currentPoints += seatbeltPoints.x * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Seatbelt", bonusStyle);
                    SeatbeltBonusGranted = true;
                    break;
                case ComfortPointsType.HeadLights:
                    currentPoints += headLightsPoints.x * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Headlights", bonusStyle);
                    HeadLightsBonusGranted = true;
                    break;
                case ComfortPointsType.Wipers:
                    currentPoints += wipersPoints.x * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Wipers", bonusStyle);
                    WipersBonusGranted = true;
                    break;
                case ComfortPointsType.Blinkers:
                    currentPoints += blinkersPoints.x * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Blinkers", bonusStyle);
                    break;
            }

            // Only the upper bound is applied; a score of 995 plus 10 becomes 1000.
            currentPoints = Mathf.Min(maxPoints, currentPoints);
        }

        /// <summary>
        /// Adds the y value, or the single penalty value, times the multiplier, and shows a red
        /// message. Crash ignores the multiplier. Braking returns early with no change, message or
        /// clamp unless trackBraking is set. Seatbelt, HeadLights and Wipers set their granted flag
        /// here just as the rewards do.
        /// </summary>
        public void DecreasePoints(ComfortPointsType type, float multipler = 1)
        {
            switch (type)
            {
                case ComfortPointsType.Doors:
                    currentPoints += doorsPoints.y * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Doors not closed", penalityStyle);
                    break;
                case ComfortPointsType.Crossroad:
                    currentPoints += crossroadPoints.y * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Red lights", penalityStyle);
                    break;
                case ComfortPointsType.Speed:
                    currentPoints += speedPoints.y * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Driving too fast", penalityStyle);
                    break;
                case ComfortPointsType.Sign:
                    currentPoints += signPoints.y * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Missed road sign", penalityStyle);
                    break;
                case ComfortPointsType.Braking:
                    if (!trackBraking)
                        return;
                    currentPoints += brakingPoints * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Too rapid braking", penalityStyle);
                    break;
                case ComfortPointsType.Crash:
                    currentPoints += crashPoints;
                    MessageDisplayManager.Instance.DisplayMessage("Crash", penalityStyle);
                    break;
                case ComfortPointsType.Waypoint:
                    MessageDisplayManager.Instance.DisplayMessage("Late", penalityStyle);
                    // The cast truncates toward zero: -10 * 1.25 = -12.5 adds -12.
                    currentPoints += (int)(waypointPoints.y * multipler);
                    break;
                case ComfortPointsType.Seatbelt:
                    currentPoints += seatbeltPoints.y * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Seatbelt", penalityStyle);
                    SeatbeltBonusGranted = true;
                    break;
                case ComfortPointsType.HeadLights:
                    currentPoints += headLightsPoints.y * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Headlights", penalityStyle);
                    HeadLightsBonusGranted = true;
                    break;
                case ComfortPointsType.Wipers:
                    currentPoints += wipersPoints.y * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Wipers", penalityStyle);
                    WipersBonusGranted = true;
                    break;
                case ComfortPointsType.Blinkers:
                    currentPoints += blinkersPoints.y * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Blinkers", penalityStyle);
                    break;
                case ComfortPointsType.DoubleLine:
                    currentPoints += doubleLinePoints * multipler;
                    MessageDisplayManager.Instance.DisplayMessage("Double line", penalityStyle);
                    break;
            }

            // Example with minPoints 0: a score of 30 and a crash of -40 gives -10, which is
            // clamped to 0 and then ends the game as failed.
            currentPoints = Mathf.Max(minPoints, currentPoints);

            if (currentPoints <= minPoints)
            {
                GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
            }
        }

        /// <summary>
        /// Null entries are skipped; the objects are deactivated during a cutscene and reactivated
        /// afterwards.
        /// </summary>
        void SetupHUDForCutscene(bool isCutscene)
        {
            for (int i = 0; i < objectsToDisableOnCutScene.Length; i++)
            {
                if (objectsToDisableOnCutScene[i] != null)
                {
                    objectsToDisableOnCutScene[i].SetActive(!isCutscene);
                }
            }
        }

        public void StartBussStopCutscene()
        {
            StartCoroutine(BusStopCutScene());
        }

        /// <summary>
        /// Turns the view toward the stop, using the outside camera preset or the cabin camera
        /// rotated to 90. It then activates the next stop and hides the HUD. The active waypoint
        /// must be a BusStop for the cast. After 5 seconds it ends the game and stops the engine
        /// once all waypoints are visited. Otherwise it restores the camera, waits 1 more second,
        /// shows the HUD, resets the stop's target time and shows the door button.
        /// </summary>
        IEnumerator BusStopCutScene()
        {
            if (CameraSettingsManager.Instance.CurrentCamType == Cameras.CameraType.Outside)
            {
                CameraSettingsManager.Instance.SetCameraForBusStop();
            }
            else
            {
                CameraFreeMove.Instance.cabinCamera.angleY = 90;
            }
            var busStop = (BusStop)WaypointManager.Instance.ActiveWaypoint;
            busStop.ActivateNextBusStop();
            SetupHUDForCutscene(true);

            yield return new WaitForSeconds(5);

            if (WaypointManager.Instance.VisitedAll == true)
            {
                GameManager.Instance.PlayEndGameAnimation();
                GameManager.Instance.Vehicle.StopEngine();
            }
            else
            {
                if (CameraSettingsManager.Instance.CurrentCamType == Cameras.CameraType.Outside)
                {
                    CameraSettingsManager.Instance.ForceCameraPosition(CameraSettingsManager.Instance.LastOutsideCameraSettings);
                }
                else
                {
                    CameraFreeMove.Instance.cabinCamera.angleY = 0;
                }

                yield return new WaitForSeconds(1);

                SetupHUDForCutscene(false);
                busStop.ResetTargeTime();
                ChangeDoorButton.gameObject.SetActive(true);
            }
        }
    }
}
