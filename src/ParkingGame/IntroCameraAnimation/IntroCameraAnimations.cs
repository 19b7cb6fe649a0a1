/*
 * Plays a camera fly-in when a level's vehicle loads, then eases the car camera back to its
 * back-view pose when the game starts. Either animation stops when the camera is moved freely, the
 * camera position changes after loading, the game restarts, a level preloads, or play continues
 * after a crash. VehicleLoaded picks the vehicle's back outside camera setting and loads the
 * level's animation data, LoadAnimation snaps the camera to the start pose, LevelLoaded starts
 * IntroCameraAnimationCor, and GameStarted hands over to BackToDefaultAnimation. Both motion
 * coroutines move yaw, pitch, distance and target offset toward the back setting with
 * Mathf.SmoothStep, driven by per-channel progress values that grow by frame time times a speed.
 * The running flags, cam, setting and the captured default dampening are shared state, and
 * coroutines are started and stopped by string name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.VehicleSettings;
using Settings;


namespace ParkingGame.IntroCameraAnimation
{

    public class IntroCameraAnimations : MonoBehaviour
    {

        #region Singleton

        /// <summary>
        /// Filled on first access by a scene search and cached; Instance stays null when no object
        /// of this type exists in the scene.
        /// </summary>
        private static IntroCameraAnimations instance;
        public static IntroCameraAnimations Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(IntroCameraAnimations)) as IntroCameraAnimations;
                }

                return instance;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Started is raised when the fly-in coroutine begins; Finished is raised when it ends, and
        /// also directly from VehicleLoaded when no intro plays, so a listener can get Finished
        /// without a preceding Started.
        /// </summary>
        public event Action IntroCameraAnimationFinished;
        public event Action IntroCameraAnimationStarted;

        private void OnIntroCameraAnimationFinished()
        {
            if (IntroCameraAnimationFinished != null)
                IntroCameraAnimationFinished();
        }

        private void OnIntroCameraAnimationStarted()
        {
            if (IntroCameraAnimationStarted != null)
                IntroCameraAnimationStarted();
        }

        #endregion
        #region Damp Angles


        /// <summary>
        /// When true, ShouldShowIntro is false for a level whose name matches lastLoadedLevel, so
        /// loading the same level again skips the fly-in.
        /// </summary>
        public bool disableIntroAfterRestart;

        /// <summary>
        /// Return-animation speeds: each is multiplied by frame time and added to its channel's
        /// progress, so 4 finishes a channel after about 0.25 s of frame time; offset progress also
        /// adds the intro data's targetOffsetSpeed.
        /// </summary>
        public float goBackPitch = 4;
        public float goBackDistance = 4;
        public float goBackYaw = 4;
        public float goBackOffset = 4;

        /// <summary>
        /// Multiplies the frame-time step used by RestorePositionDampeningCor.
        /// </summary>
        public float restorePositionDampeningSpeed = 2;
        
        /// <summary>
        /// Keeps a second LoadAnimation from starting while one is still waiting for a camera
        /// target.
        /// </summary>
        private bool _loadingAnimation = false;
        /// <summary>
        /// These flags are both the loop conditions of their coroutines and the guards in the
        /// Finish methods, which do nothing unless their flag is set.
        /// </summary>
        private bool _introCameraAnimationRunning = false;
        private bool _backToDefaultAnimationRunning = false;
        /// <summary>
        /// Position dampening read from the camera in Start; every animation end writes it back
        /// after the intro lowers it to 0.5.
        /// </summary>
        private float camPosDampeningDef = 15;
        /// <summary>
        /// True while RestorePositionDampeningCor runs, so RestorePositionDampening never starts a
        /// second copy.
        /// </summary>
        bool _restorePositionDampeningCor = false;

        #endregion

        #region Unity Events

        /// <summary>
        /// Coroutines are stopped before unsubscribing, and each singleton is null-checked before
        /// its handler is removed.
        /// </summary>
        private void OnDestroy()
        {
            StopAllCoroutines();

            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameRestart -= GameManager_Instance_GameRestart;
                GameManager.Instance.LevelLoaded -= GameManager_Instance_LevelLoaded;
                GameManager.Instance.VehicleLoaded -= GameManager_Instance_VehicleLoaded;
                GameManager.Instance.GameStarted -= GameManager_Instance_GameStarted;

            }
            if (CrashHandling.Instance != null)
                CrashHandling.Instance.ShouldGameEnd -= CrashHandling_Instance_ShouldGameEnd;

            if (CameraSettingsManager.Instance != null)
            {
                CameraSettingsManager.Instance.CameraPositionChanged -= CameraSettingsManager_Instance_CameraPositionChanged;
            }

            if (CameraFreeMove.Instance != null)
                CameraFreeMove.Instance.CameraMoved -= CameraFreeMove_Instance_CameraMoved;

        }

        /// <summary>
        /// LevelPreload is subscribed here, earlier than the handlers added in Start.
        /// </summary>
        void Awake()
        {
            GameManager.Instance.LevelPreload += GameManager_Instance_LevelPreload;
        }

        void GameManager_Instance_LevelPreload()
        {
            StopAllAnimations();
        }

        /// <summary>
        /// Creates empty animation data so introAnim is non-null before any level loads, and
        /// captures the camera's dampening before any animation changes it.
        /// </summary>
        void Start()
        {
            introAnim = new IntroCameraAnimData();
            cam = CameraSettingsManager.Instance.CarCamera;
            camPosDampeningDef = cam.targetPositionDampening;
            CrashHandling.Instance.ShouldGameEnd += CrashHandling_Instance_ShouldGameEnd;
            GameManager.Instance.VehicleLoaded += GameManager_Instance_VehicleLoaded;
            GameManager.Instance.LevelLoaded += GameManager_Instance_LevelLoaded;
            GameManager.Instance.GameRestart += GameManager_Instance_GameRestart;
            GameManager.Instance.GameStarted += GameManager_Instance_GameStarted;

            CameraSettingsManager.Instance.CameraPositionChanged += CameraSettingsManager_Instance_CameraPositionChanged;
            CameraFreeMove.Instance.CameraMoved += CameraFreeMove_Instance_CameraMoved;
        }

        void CrashHandling_Instance_ShouldGameEnd(CrashHandling.CrashHandlingResult obj)
        {
            // Only ContinueGame stops the animations; other crash results leave them running.
            if (obj == CrashHandling.CrashHandlingResult.ContinueGame)
                StopAllAnimations();
        }

        /// <summary>
        /// Widens the distance limits so start distances beyond the vehicle's usual maximum are
        /// allowed, and takes the back outside camera setting (null if the vehicle has none) as the
        /// target pose. It then either loads the animation and snaps to its start pose, or goes
        /// straight to the back view and raises Finished.
        /// </summary>
        void GameManager_Instance_VehicleLoaded()
        {
            if (!cam)
                cam = CameraSettingsManager.Instance.CarCamera;

            if (cam)
            {
                cam.distanceMax = 200;
                cam.distanceMin = 0;
            }

            setting = ParkingGame.VehicleSettings.VehicleSettingsManager.Instance.CurrentVehicleSettings.CameraSettings.OutsideCameraPositions.FirstOrDefault(x => x.RelativePosition == RelativeCameraPosition.Back);

            if (ShouldShowIntro && GameManager.Instance.CurrentLevelSettings != null && GameManager.Instance.CurrentLevelSettings.EnableIntroCameraAnim)
            {
                LoadAnimData(GameManager.Instance.CurrentLevelSettings.LastSelectedIntroCameraAnimation);
                // LoadAnimData leaves introAnim null when the named animation is missing, so
                // LoadAnimation starts only for a found animation.
                if (!_loadingAnimation && introAnim != null)
                    StartCoroutine("LoadAnimation");
            }
            else
            {
                ResetCamera();
                cam.SetInPlaceImmediately();
                OnIntroCameraAnimationFinished();
            }
        }

        /// <summary>
        /// Records the level name so a later load of the same level is recognised by
        /// ShouldShowIntro. When ShouldShowIntro alone is false, lastLoadedLevel already equals
        /// that name.
        /// </summary>
        void GameManager_Instance_LevelLoaded()
        {
            if (ShouldShowIntro && GameManager.Instance.CurrentLevelSettings != null && GameManager.Instance.CurrentLevelSettings.EnableIntroCameraAnim)
            {
                lastLoadedLevel = GameSettings.Instance.loadedLevelSettings.LevelName;
                StartIntroCameraAnimation();
            }
            else
                if (GameManager.Instance.CurrentLevelSettings.EnableIntroCameraAnim == false)
                    lastLoadedLevel = GameSettings.Instance.loadedLevelSettings.LevelName;
        }

        /// <summary>
        /// Dampening is restored gradually while both animations are ended. Unless the camera sits
        /// at the front position, the return animation then eases it to the back pose; at the front
        /// it only re-enables obstacle checks and resets dampening.
        /// </summary>
        void GameManager_Instance_GameStarted()
        {
            RestorePositionDampening();

            FinishIntroCameraAnimation();
            FinishBackToDefaultAnimation();

            if (CameraSettingsManager.Instance.CurrentCameraPosition != RelativeCameraPosition.Front)
                StartCoroutine("BackToDefaultAnimation");
            else
            {
                EnableObstaclesCheck = true;

                if (cam != null)
                {
                    cam.targetPositionDampening = camPosDampeningDef;
                }
            }
        }

        void CameraFreeMove_Instance_CameraMoved()
        {
            StopAllAnimations();
        }

        void CameraSettingsManager_Instance_CameraPositionChanged(RelativeCameraPosition arg1, ParkingGame.Cameras.CameraType arg2)
        {
            // Position changes before IsLevelLoaded is true do not stop the animations.
            if (GameManager.Instance.IsLevelLoaded)
                StopAllAnimations();
        }

        /// <summary>
        /// Restores dampening and clears the target offset before finishing both animations, so the
        /// camera is left at default dampening with no offset and obstacle checks on.
        /// </summary>
        public void StopAllAnimations()
        {
            if (cam != null)
            {
                cam.targetPositionDampening = camPosDampeningDef;
                cam.targetOffset = Vector3.zero;
            }
            FinishIntroCameraAnimation();
            FinishBackToDefaultAnimation();
            EnableObstaclesCheck = true;
        }

        void RestorePositionDampening()
        {
            if (!_restorePositionDampeningCor)
                StartCoroutine("RestorePositionDampeningCor");
        }

        /// <summary>
        /// Eases toward one above the default, then clamps to the default once it is reached. With
        /// default 15, speed 2 and 60 fps, t is about 0.033, and SmoothStep moves about 0.3% of the
        /// remaining gap each frame.
        /// </summary>
        IEnumerator RestorePositionDampeningCor()
        {
            _restorePositionDampeningCor = true;

            while (_restorePositionDampeningCor)
            {
                cam.targetPositionDampening = Mathf.SmoothStep(cam.targetPositionDampening, camPosDampeningDef + 1, Time.deltaTime * restorePositionDampeningSpeed);
                yield return new WaitForEndOfFrame();

                if (cam.targetPositionDampening >= camPosDampeningDef)
                {
                    _restorePositionDampeningCor = false;
                    cam.targetPositionDampening = camPosDampeningDef; 
                }
            }
            _restorePositionDampeningCor = false;
        }

        #endregion

        #region Back To Default Camera Animation

        /// <summary>
        /// Captures the current pose as the start of each channel; each channel advances
        /// independently and stops being written once its progress passes 1, where SmoothStep has
        /// clamped it to the target.
        /// </summary>
        IEnumerator BackToDefaultAnimation()
        {
            _backToDefaultAnimationRunning = true;

            float yawTmp = 0;
            float pitchTmp = 0;
            float distanceTmp = 0;
            float offsetTmp = 0;

            float yawCur = cam.yawAngle;
            float pitchCur = cam.pitchAngle;
            float distanceCur = cam.distance;
            Vector3 offsetCur = cam.targetOffset;

            Vector3 offsetTarget = cam.targetOffset;

            while (_backToDefaultAnimationRunning)
            {
                dt = Time.deltaTime;

                // With goBackYaw 4 at 60 fps, progress gains about 0.067 per frame, so yaw reaches
                // the setting in about 15 frames.
                if (yawTmp <= 1)
                {
                    yawTmp += dt * goBackYaw;
                    cam.yawAngle = Mathf.SmoothStep(yawCur, setting.YawAngle, yawTmp);
                }

                if (pitchTmp <= 1)
                {
                    pitchTmp += dt * goBackPitch;
                    cam.pitchAngle = Mathf.SmoothStep(pitchCur, setting.PitchAngle, pitchTmp);
                }

                if (distanceTmp <= 1)
                {
                    distanceTmp += dt * goBackDistance;
                    cam.distance = Mathf.SmoothStep(distanceCur, setting.Distance, distanceTmp);
                }

                // The offset channel runs only while the offset is nonzero and interpolates from
                // the offset captured at start down to zero.
                if (cam.targetOffset != Vector3.zero)
                {
                    offsetTmp += dt * goBackOffset;
                    offsetTmp += dt * introAnim.targetOffsetSpeed;
                    offsetCur.x = Mathf.SmoothStep(offsetTarget.x, 0, offsetTmp);
                    offsetCur.y = Mathf.SmoothStep(offsetTarget.y, 0, offsetTmp);
                    offsetCur.z = Mathf.SmoothStep(offsetTarget.z, 0, offsetTmp);

                    cam.targetOffset = offsetCur;
                }

                // The return ends when all four channels have reached 1; a zero offset counts as
                // done.
                if ((offsetTmp >= 1 || cam.targetOffset == Vector3.zero) && distanceTmp >= 1 && yawTmp >= 1 && pitchTmp >= 1)
                    FinishBackToDefaultAnimation();

                if (GameManager.Instance.IsPaused) yield return new WaitForEndOfFrame();
                else
                    yield return new WaitForEndOfFrame();
            }

            EnableObstaclesCheck = true;
            if (cam != null)
            {
                cam.targetPositionDampening = camPosDampeningDef;
            }
        }

        #endregion

        #region Intro Camera Animaition

        /// <summary>
        /// Write-only switch for the camera's ObstaclesCheck component; it has no effect until
        /// IntroCameraAnimationCor has looked the component up.
        /// </summary>
        bool EnableObstaclesCheck
        {
            set
            {
                if (_obstaclesCheck != null)
                    _obstaclesCheck.enabled = value;
            }
        }

        ObstaclesCheck _obstaclesCheck;

        /// <summary>
        /// Turns obstacle checks off and sets dampening to 0.5 while the camera flies from the
        /// data's start values to the back setting. A disabled channel's progress is set to 2 so it
        /// counts as done. Once all four pass 1, the coroutine waits 0.1 s of real time and
        /// finishes. With yawSpeed 0.5, yaw takes 2 s of frame time.
        /// </summary>
        IEnumerator IntroCameraAnimationCor()
        {
            _obstaclesCheck = CameraSettingsManager.Instance.CarCamera.gameObject.GetComponent<ObstaclesCheck>();
            EnableObstaclesCheck = false;

            _introCameraAnimationRunning = true;
            OnIntroCameraAnimationStarted();

            float yawTmp = 0;
            float pitchTmp = 0;
            float distanceTmp = 0;
            float offsetTmp = 0;

            cam.targetPositionDampening = 0.5f;

            cam.distanceMax = 200;
            cam.distanceMin = 0;
            Vector3 offsetCur = introAnim.targetOffsetStart.Position;
            Vector3 offsetTarget = introAnim.targetOffsetStart.Position;

            while (_introCameraAnimationRunning)
            {
                dt = Time.deltaTime;

                if (introAnim.yawAnimEnable)
                {
                    yawTmp += dt * introAnim.yawSpeed;
                    cam.yawAngle = Mathf.SmoothStep(introAnim.yawAngleStart, setting.YawAngle, yawTmp);
                }
                else
                {
                    yawTmp = 2;
                }

                if (introAnim.pitchAnimEnable)
                {
                    pitchTmp += dt * introAnim.pitchSpeed;
                    cam.pitchAngle = Mathf.SmoothStep(introAnim.pitchAngleStart, setting.PitchAngle, pitchTmp);
                }
                else
                {
                    pitchTmp = 2;
                }
                if (introAnim.distanceAnimEnable)
                {
                    distanceTmp += dt * introAnim.distanceSpeed;
                    cam.distance = Mathf.SmoothStep(introAnim.distanceStart, setting.Distance, distanceTmp);
                }
                else
                {
                    distanceTmp = 2;
                }
                if (introAnim.targetOffsetAnimEnable)
                {
                    offsetTmp += dt * introAnim.targetOffsetSpeed;

                    offsetCur.x = Mathf.SmoothStep(offsetTarget.x, 0, offsetTmp);
                    offsetCur.y = Mathf.SmoothStep(offsetTarget.y, 0, offsetTmp);
                    offsetCur.z = Mathf.SmoothStep(offsetTarget.z, 0, offsetTmp);

                    cam.targetOffset = offsetCur;

                    // While the offset channel runs, dampening also eases back toward the default
                    // by one frame-time step each frame.
                    cam.targetPositionDampening = Mathf.SmoothStep(cam.targetPositionDampening, camPosDampeningDef, Time.deltaTime);
                }
                else
                {
                    offsetTmp = 2;
                }

                if (offsetTmp > 1 && distanceTmp > 1 && yawTmp > 1 && pitchTmp > 1)
                {
                    yield return new WaitForSecondsRealtime(.1f);
                    FinishIntroCameraAnimation();
                }
                else
                {

                    // While paused or at zero time scale, the coroutine polls every 0.2 s of real
                    // time; at zero time scale Time.deltaTime is 0, so progress does not advance.
                    if (GameManager.Instance.IsPaused || Time.timeScale == 0)
                        yield return new WaitForSecondsRealtime(.2f);
                    else
                        yield return new WaitForEndOfFrame();
                }
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Both bounds are exclusive: 0.2 and 1.0 return false, 0.5 returns true.
        /// </summary>
        bool IsInRange(float val, float min = 0.2f, float max = 1.0f)
        {
            return val > min && val < max;
        }

        /// <summary>
        /// Acts only while the return animation runs, so repeated calls do nothing. The string
        /// passed to StopCoroutine must match the one used to start it.
        /// </summary>
        void FinishBackToDefaultAnimation()
        {
            if (_backToDefaultAnimationRunning)
            {
                _backToDefaultAnimationRunning = false;
                ResetCamera();
                StopCoroutine("BackToDefaultAnimation");
                EnableObstaclesCheck = true;
            }
        }

        void ResetCamera()
        {
            CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativeCameraPosition.Back);
        }

        /// <summary>
        /// Raises Finished once per run because of the flag. The back position is reapplied only
        /// when yaw rounds to 0: yaw 0.4 resets, yaw 0.6 does not. The distance maximum goes back
        /// to the vehicle's OutsideMaxDistance, replacing the 200 set during loading.
        /// </summary>
        void FinishIntroCameraAnimation()
        {
            if (_introCameraAnimationRunning)
            {
                _introCameraAnimationRunning = false;
                StopCoroutine("IntroCameraAnimationCor");
                OnIntroCameraAnimationFinished();

                if (Mathf.RoundToInt(cam.yawAngle) == 0)
                    ResetCamera();

                EnableObstaclesCheck = true;

                if (cam != null)
                {
                    cam.targetPositionDampening = camPosDampeningDef;
                }

                cam.distanceMax = VehicleSettingsManager.Instance.CurrentVehicleSettings.CameraSettings.OutsideMaxDistance;
                
            }
        }

        /// <summary>
        /// If an intro is already running or no data is loaded, the camera is switched to the back
        /// position instead of starting another run.
        /// </summary>
        void StartIntroCameraAnimation()
        {
            if (!_introCameraAnimationRunning && introAnim != null)
            {
                StartCoroutine("IntroCameraAnimationCor");
            }
            else
                CameraSettingsManager.Instance.SetCameraPosition(RelativeCameraPosition.Back);
                
        }

        void GameManager_Instance_GameRestart()
        {
            StopAllAnimations();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True when restart suppression is off or the loaded level differs from lastLoadedLevel,
        /// such as on the first load, when lastLoadedLevel is null.
        /// </summary>
        public bool ShouldShowIntro
        {
            get
            {
                return !disableIntroAfterRestart || lastLoadedLevel != GameSettings.Instance.loadedLevelSettings.LevelName;
            }
        }

        #endregion

        #region Load Animation 
        
        IntroCameraAnimData introAnim;
        ParkingGame.VehicleSettings.OutsideCameraSetting setting;

        private string lastLoadedLevel;

        CarCameras cam;
        float dt;

        /// <summary>
        /// Aims the camera at the sensor center and clears introAnim. If the name is not in the
        /// manager's list, it logs a warning and leaves introAnim null. With overwrite enabled, a
        /// level value replaces the loaded one only when non-zero after rounding: angles to whole
        /// degrees, so 0.4 is ignored, and distance to hundredths, so 0.004 is ignored and 0.01 is
        /// used. The offset is replaced only when not exactly zero.
        /// </summary>
        private void LoadAnimData(string anim)
        {
            if (IntroCameraAnimDataManager.Instance != null)
            {
                CameraSettingsManager.Instance.CarCamera.target = CameraSettingsManager.Instance.SelectCameraTarget(CameraTarget.SensorCenter);
                introAnim = null;


                string[] items = IntroCameraAnimDataManager.Instance.GetAnimList();

                bool animFound = false;

                foreach (var item in items)
                {
                    if (item == anim) { animFound = true; break; }
                }

                if (!animFound)
                {
                    Debug.LogWarning(anim + "  is Missing   <<<<<<<<<<<<<<<<<   Intro camera animation saved in level: " + GameSettings.Instance.loadedLevelSettings.LevelName + "    doesn't exist !! >>>>>>>>>>>>>>>>> ");
                    return;
                }

                introAnim = IntroCameraAnimDataManager.Instance.LoadAnim(anim);

                if (GameManager.Instance.CurrentLevelSettings.EnableOverwriteCameraAnimData)
                {
                    if (Mathf.RoundToInt(GameManager.Instance.CurrentLevelSettings.YawAngleStart) != 0)
                    {
                        introAnim.yawAngleStart = GameManager.Instance.CurrentLevelSettings.YawAngleStart;
                    }
                    if (Mathf.RoundToInt(GameManager.Instance.CurrentLevelSettings.PitchAngleStart) != 0)
                    {
                        introAnim.pitchAngleStart = GameManager.Instance.CurrentLevelSettings.PitchAngleStart;
                    }
                    if (Mathf.RoundToInt(GameManager.Instance.CurrentLevelSettings.DistanceStart * 100) != 0)
                    {
                        introAnim.distanceStart = GameManager.Instance.CurrentLevelSettings.DistanceStart;
                    }
                    if (GameManager.Instance.CurrentLevelSettings.TargetOffsetStart.Position != Vector3.zero)
                    {
                        introAnim.targetOffsetStart.Position = GameManager.Instance.CurrentLevelSettings.TargetOffsetStart.Position;
                    }
                }
            }
        }

        /// <summary>
        /// Waits frame by frame until the camera has a target, then places it at the start pose.
        /// Enabled channels use the data's start values; disabled pitch and distance use the back
        /// setting, and disabled yaw uses 0.
        /// </summary>
        IEnumerator LoadAnimation()
        {
            _loadingAnimation = true;

            while (cam.target == null)
                yield return new WaitForEndOfFrame();

            cam.distanceMax = 200;
            cam.distanceMin = 0;

            if (introAnim.yawAnimEnable)
                cam.yawAngle = introAnim.yawAngleStart;
            else
                cam.yawAngle = 0;

            if (introAnim.pitchAnimEnable)
                cam.pitchAngle = introAnim.pitchAngleStart;
            else
                cam.pitchAngle = setting.PitchAngle;

            if (introAnim.distanceAnimEnable)
                cam.SetDistance(introAnim.distanceStart);
            else
                cam.SetDistance(setting.Distance);

            if (introAnim.targetOffsetAnimEnable)
                cam.targetOffset = introAnim.targetOffsetStart.Position;
            else
                cam.targetOffset = Vector3.zero;

            cam.SetInPlaceImmediately();

            _loadingAnimation = false;
        }


        #endregion
    }


    /// <summary>
    /// One animation's start values, speeds and per-channel enable flags; a speed is progress per
    /// second of frame time, so a channel takes 1/speed seconds. The constructor's defaults disable
    /// every channel, so IntroCameraAnimationCor treats all four as done on its first frame and
    /// finishes after 0.1 s.
    /// </summary>
    public class IntroCameraAnimData
    {

        public IntroCameraAnimData()
        {
            targetOffsetStart = new TransformValue(Vector3.zero, Quaternion.identity, Vector3.one);
            distanceAnimEnable = false;
            distanceSpeed = 0;
            distanceStart = 0;
            name = "anim test";
            pitchAngleStart = 0;
            pitchAnimEnable = false;
            pitchSpeed = 0;
            targetOffsetAnimEnable = false;
            targetOffsetSpeed = 0;
            yawAngleStart = 0;
            yawAnimEnable = false;
            yawSpeed = 0;
        }

        public string name { get; set; }

        public bool pitchAnimEnable { get; set; }
        public float pitchSpeed { get; set; }
        public float pitchAngleStart { get; set; }

        public bool yawAnimEnable { get; set; }
        public float yawSpeed { get; set; }
        public float yawAngleStart { get; set; }

        public bool distanceAnimEnable { get; set; }
        public float distanceSpeed { get; set; }
        public float distanceStart { get; set; }

        public bool targetOffsetAnimEnable { get; set; }
        public TransformValue targetOffsetStart { get; set; }
        public float targetOffsetSpeed { get; set; }
    }


}
