/*
 * Drives a rigidbody traffic car along a list of route points that it pulls from a
 * RouteWrapperBase on the same object. Init places the car on the wrapper's current point and
 * seeds Route with it. Each frame, Update runs three steps in order. It sphere-casts for obstacles
 * every few frames. It projects the car onto the first route segment and walks forward to a
 * look-ahead point, adding points from the wrapper or starting to brake where the road ends. It
 * then finds a nearer steering point. FixedUpdate reads the rigidbody's speed, picks a target
 * speed from obstacles, the road end and the group speed limit, sets motor and brake torque on
 * four wheels, and eases the front wheels toward the steering point.
 */
using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.TrafficCommon;
using UnityEngine;

namespace ParkingGame.Traffic_v2 {
    [SelectionBase]
    public class TrafficCarBehaviour : TrafficClientBase {

        /// <summary>
        /// x and y are the lower and upper bounds Awake uses to pick MaxVelocity at random.
        /// </summary>
        public Vector2 maxVelocityRange = new Vector2(10,15);
        public float motorTorque = 600;
        public float brakeTorque = 4000;
        /// <summary>
        /// Multiplies the car-to-path offset that is added to LookAheadPosition when the car has
        /// drifted off the path.
        /// </summary>
        public float pathCorrection = 1;
        /// <summary>
        /// Used only by the horn check: the obstacle must be closer than this, after
        /// frontStopOffset is taken off.
        /// </summary>
        public float stopDistance = 2.5f;
        /// <summary>
        /// Upper end of the look-ahead distance, reached at MaxVelocity.
        /// </summary>
        public float maxLookPathDistance = 15;
        /// <summary>
        /// Caps how far along the route the steering point is placed; the cap is also never more
        /// than LookAheadDistance.
        /// </summary>
        public float maxSteeringPathDistance = 6;
        public float timeBetweenHorn = 5f;
        public Vector3 centerOfMassOffset = new Vector3(0, 0, 1);
        /// <summary>
        /// Evaluated at the distance to the stop target; the wheels brake only once current speed
        /// reaches the curve's value for that distance.
        /// </summary>
        public AnimationCurve brakingCurve;

        public LayerMask crashLayer;
        /// <summary>
        /// CalculateVelocity and the paused branch of FixedUpdate index four entries without
        /// checking the count. Entries 0 and 1 steer and are driven; 2 and 3 are driven only on
        /// steep climbs.
        /// </summary>
        public List<WheelCollider> wheelColliders;
        /// <summary>
        /// When true, a crashed car clears Crashed after timeAfterBack seconds of game time and
        /// resumes driving.
        /// </summary>
        public bool backOnRoad = false;
        public float timeAfterBack = 5;
        public TrafficVehicleType vehicleType = TrafficVehicleType.Car;

        /// <summary>
        /// Index 0 is the start of the segment the car is on. CalculatePositionOnPath drops points
        /// from the front, and CalculateAheadPoint appends points from RouteWrapper.
        /// </summary>
        public List<TrafficPointData> Route = new List<TrafficPointData>();
        public bool TriggeredStart { get; set; }
        public bool Triggered { get; set; }
        public bool Crashed { get; set; }
        public bool Initialized { get; set; }
        public bool CarBlink { get; set; }
        /// <summary>
        /// Read position in _decisionsOnCrossRoad: choices below it are replayed, and past its end
        /// new choices are recorded.
        /// </summary>
        public int LastDecisionIndex { get; set; }
        public RouteWrapperBase RouteWrapper { get; private set; }
        public float MaxVelocity { get; set; }
        public float TargetVelocity { get; set; }
        public float CurrentVelocity { get; set; }
        public float CurrentSteeringAngle { get; private set; }
        public float LookAheadDistance { get; private set; }
        public Vector3 LookAheadPosition { get; private set; }

        public TrafficCarBody CarBody { get; private set; }
        public Rigidbody CarRigidbody { get; private set; }
        public AudioSource HornAudioSource { get; private set; }
        public Vector3 ObstaclePosition {get; set;}
        public Rigidbody ObstacleRigidbody {get; set; }
        public bool ObstacleDetected {get; set; }
        /// <summary>
        /// Set elsewhere. Once the car is almost stopped, SignTime accumulates, and after
        /// _signStopTime both Sign and Braking clear so the car can move on.
        /// </summary>
        public bool Sign {get; set; } = false;
        public bool CheckForSign { get; set; }
        public float SignTime {get; set; } = 0;
        public TrafficCarBehaviour WaitingFor {get; set;}

        [HideInInspector]
        public Vector3 _currentLocalVelocity;

        private float _targetSteeringAngle;
        private Vector3 _steeringPathPosition;
        private float _currentLookAheadDistance;
        private List<int> _decisionsOnCrossRoad = new List<int>();
        /// <summary>
        /// Parameter step for sampling curves, so each curve gives ten samples. It is also the
        /// margin for counting a segment as finished, at 0.9.
        /// </summary>
        private float _calculationSteep = 0.1f;
        
        private Vector3 _pathPosition;
        private float _sqrDistanceFromPath;
        
        /// <summary>
        /// Where the projected car position sits on the Route[0] to Route[1] segment. Curves use
        /// the Bezier parameter; straight segments use a squared-length ratio.
        /// </summary>
        public float _pathPositionDelta;
        
        private float _lastHornTime;
        
        private GameObject _minimapMarker;
        
        /// <summary>
        /// Obstacles are cast for once every this many Update frames.
        /// </summary>
        private int _framesPerRaycast = 3;
        private int _framesCount = 0;
        
        private float _signStopTime = 0.5f;
        private float _lastCrashedTime;

        /// <summary>
        /// Starting point for the obstacle cast: 0 casts from 1.5 units ahead of the car, 1 from
        /// its centre. It alternates only while nothing is found.
        /// </summary>
        private int _castType = 0;
        /// <summary>
        /// Seconds to wait at a dead end before asking RouteWrapper to handle the road end; Init
        /// sets it to 1.
        /// </summary>
        private float _timeToNoticeEnd = 0f;
        
        /// <summary>
        /// Buffer for the non-allocating sphere cast; any hits beyond ten are not reported.
        /// </summary>
        private RaycastHit[] _results = new RaycastHit[10];
        /// <summary>
        /// Last route point held when braking started; CalculateVelocity stops the car short of it.
        /// </summary>
        private Vector3 _roadEndPos;

        public bool wheelBraking = false;
        /// <summary>
        /// Gap under which the car stays stopped behind an obstacle or the road end; 6 for the
        /// player's vehicle, otherwise 3.
        /// </summary>
        private float _startMoveDistance = 3;

        protected override void Awake() {
            base.Awake();

            Route = new List<TrafficPointData>();

            CarBody = GetComponentInChildren<TrafficCarBody>();
            CarRigidbody = GetComponent<Rigidbody>();
            // The offset is added in the rigidbody's local space, moving the centre of mass toward
            // the car's front by default.
            CarRigidbody.centerOfMass += centerOfMassOffset;
            HornAudioSource = GetComponent<AudioSource>();

            if (HornAudioSource != null) {
                HornAudioSource.clip = TrafficManager.Instance.GetRandomCarHornAudio();
            }
            
            // A random starting count spreads the every-third-frame casts of many cars over
            // different frames.
            _framesCount = Random.Range(0, _framesPerRaycast);
            MaxVelocity = Random.Range(maxVelocityRange.x, maxVelocityRange.y);

            // Starts the cooldown already expired, so the horn can sound as soon as the game
            // starts.
            _lastHornTime = -1f * timeBetweenHorn;
            
            if (TrafficGPS.Instance != null && TrafficGPS.Instance.Minimap != null) {
                _minimapMarker = TrafficGPS.Instance.Minimap.RegisterTrafficCar(CarTransform);
            }
        }

        private void Update() {
            // The car is idle until it is initialised, until a triggered start has fired, while
            // the recorder rewinds, and while the game is not running (except during the end-game
            // animation).
            if (!Initialized ||
                (TriggeredStart && !Triggered) ||
                GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding ||
                (!GameManager.Instance.IsGameStarted && GameManager.Instance.GameState != GameState.EndGameAnimation)) {
                return;
            }

            // Restores the normal drag from the value OnCollisionEnter raised it to.
            if (Crashed && backOnRoad && _lastCrashedTime + timeAfterBack <= GameManager.Instance.ElapsedTime) {
                Crashed = false;
                CarRigidbody.drag = 0.1f;
            }
                
            CarPosition = CarTransform.position;
 
            // The velocity test makes the sign stop count only while the car is standing still.
            if (Sign&& CurrentVelocity < 0.005f) {
                SignTime += Time.deltaTime;
                if (SignTime >= _signStopTime) {
                    Sign = false;
                    Braking = false;
                }
            }

            // DetectObstacles aims at the steering point from the previous frame.
            // CalculateAheadPoint must run before GetSteeringPoint because it updates the path
            // position and Route that GetSteeringPoint walks.
            if (!Crashed) {
                DetectObstacles();
                CalculateAheadPoint();
                GetSteeringPoint();
            }
        }
        
        private void FixedUpdate() {
            if (!Initialized ||
                (TriggeredStart && !Triggered) ||
                GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding ||
                (!GameManager.Instance.IsGameStarted && GameManager.Instance.GameState != GameState.EndGameAnimation)) {
                // While idle, every wheel holds full brake torque so the car stays put.
                wheelColliders[0].brakeTorque = wheelColliders[3].brakeTorque = wheelColliders[2].brakeTorque =
                    wheelColliders[1].brakeTorque = brakeTorque;
                return;
            }

            CarPosition = CarRigidbody.position;
            CurrentVelocity = CarRigidbody.velocity.magnitude;
            _currentLocalVelocity = CarTransform.InverseTransformDirection(CarRigidbody.velocity);

            // Speed and torque are set before steering, and the crashed state skips only steering,
            // so a crashed car still gets zero brake torque.
            CalculateVelocity();

            if (!Crashed) {
                CalculateTargetSteeringAngle();   
            }
        }

        private void OnCollisionEnter(Collision collision) {
            // True only when the collider's layer bit is set in crashLayer.
            if ((crashLayer.value & (1 << collision.collider.gameObject.layer)) != 0) {
                Crashed = true;
                CarRigidbody.drag = 0.5f;
                    
                _lastCrashedTime = GameManager.Instance.ElapsedTime;
            }
        }

        /// <summary>
        /// Caches the nearest hit in ObstaclePosition and ObstacleRigidbody. CalculateVelocity
        /// reads these as the stop target.
        /// </summary>
        private void DetectObstacles() {
            _framesCount++;
            if (_framesCount % _framesPerRaycast != 0 || Crashed || !Initialized) {
                return;
            }

            Vector3 origin = CarPosition + CarTransform.up;
            if (_castType == 0) {
                origin += CarTransform.forward * 1.5f;    
            }

            Vector3 directionToPath = _steeringPathPosition + CarTransform.up - origin;
            Vector3 direction = directionToPath.normalized;
            // The more the cast points to the side, the wider the sphere, capped at 3. At dot 0.9
            // the radius is 10 - 8.5 * 0.9 = 2.35; at dot 0.8 it would be 3.2, so it is clamped to
            // 3.
            float sphereRadius = Mathf.Min(3f, Mathf.Lerp(10f, 1.5f, Vector3.Dot(CarTransform.forward, direction)));
            float additionalCastDistance = LookAheadDistance + 2f;
            
            bool isDetected = false;
            
            // Trigger colliders on crashLayer are hit as well.
            int hittedObjects = Physics.SphereCastNonAlloc(origin, sphereRadius, direction, _results, additionalCastDistance, crashLayer, QueryTriggerInteraction.Collide);
            
            float minDistance = 100f;
            for (int i = 0; i < hittedObjects; i++) {
                Rigidbody rb = _results[i].rigidbody;
                
                // A hit without a rigidbody also passes the first test, so an obstacle can be
                // detected while ObstacleRigidbody is null.
                if (rb != CarRigidbody && _results[i].distance < minDistance) {
                    ObstacleRigidbody = rb;
                    ObstaclePosition = _results[i].point;
                    minDistance = _results[i].distance;
                    ObstacleDetected = true;
                    isDetected = true;
                }
            }
            
            // A detection keeps the same cast origin for the next cast; a miss switches to the
            // other origin.
            if (!isDetected) {
                ObstacleRigidbody = null;
                ObstacleDetected = false;
                
                _castType++;
                if (_castType > 1) {
                    _castType = 0;
                }
            }
        }

        /// <summary>
        /// Resets the car for a fresh run on its wrapper's route; it does nothing, and leaves
        /// Initialized false, if there is no RouteWrapperBase component.
        /// </summary>
        public void Init(bool triggered) {
            RouteWrapper = GetComponent<RouteWrapperBase>();
            if (RouteWrapper == null) {
                return;
            }
            
            RouteWrapper.lastCrossing = null;

            TriggeredStart = triggered;
            Triggered = false;
            Braking = false;
            CurrentSteeringAngle = 0;
            TargetVelocity = 0;


            _decisionsOnCrossRoad.Clear();
            
            for (int i = _decisionsOnCrossRoad.Count - 1; i >= LastDecisionIndex; i--) {
                _decisionsOnCrossRoad.RemoveAt(i);
            }

            // Gives the car one second at a dead end before the road end is reported.
            _timeToNoticeEnd = 1;
            
            WaitingOnCrossroad = false;
            OnCrossroad = false;

            Crashed = false;

            CarTurnDirection = Direction.None;
            _pathPositionDelta = 0;

            if (TriggeredStart) {
                RouteWrapper.SetTriggeredStartEvent();
            }

            RouteWrapper.currentGroupOnPath = 0;

            // Teleports the car onto the wrapper's current point and matches that point's
            // rotation.
            CarPosition = CarTransform.position = RouteWrapper.GetCurrentPoint().cachedGlobalPosition;
            
            CarTransform.eulerAngles = RouteWrapper.GetCurrentPoint().cachedGlobalRotation;
            CarRigidbody.drag = 0.1f;
            // Sleeping the rigidbody drops any velocity left from the car's previous use.
            CarRigidbody.Sleep();

            ObstacleDetected = false;
            Sign = false;
            SignTime = 0;
            CheckForSign = true;

            Route.Clear();
            // Route starts with one point; CalculateAheadPoint then appends points until the
            // look-ahead distance is covered.
            Route.Add(RouteWrapper.GetCurrentPoint());

            CalculateAheadPoint();

            // Set last so that Update and FixedUpdate skip the car until its route is set up.
            Initialized = true;

            if (_minimapMarker != null) {
                _minimapMarker.SetActive(true);
            }
        }

        public void DisableCar() {
            Initialized = false;
            Crashed = false;
            RouteWrapper.OnDisableVehicle();
            WaitingOnCrossroad = false;
            OnCrossroad = false;
            
            if (_minimapMarker != null) {
                _minimapMarker.SetActive(false);
            }
        }
        
        /// <summary>
        /// Re-reads the transform after a rewind moved it. It clears the path parameter so
        /// projection searches the curve from its start, and gives drag the value matching the
        /// crash state.
        /// </summary>
        public void InitAfterTimeRewind() {
            CarPosition = CarTransform.position;

            if (Initialized) {
                CalculateAheadPoint();
            }

            _pathPositionDelta = 0;

            CarRigidbody.drag = Crashed ? 0.5f : 0.1f;
        }

        /// <summary>
        /// Only the first segment, from Route[0] to Route[1], is searched (i stays 0). The result
        /// is the closest of Route[0] itself, the perpendicular foot on a straight line, or a curve
        /// sample.
        /// </summary>
        private void CalculatePositionOnPath() {
            _pathPosition = Route[0].cachedGlobalPosition;
            _sqrDistanceFromPath = Vector3.SqrMagnitude(CarPosition - _pathPosition);

            float startDelta = _pathPositionDelta;

            int i = 0;
            if (Route.Count > i + 1) {
                if (Route[i + 1].transitionType == TransitionType.Straight) {
                    Vector3 direction = (Route[i + 1].cachedGlobalPosition - Route[i].cachedGlobalPosition).normalized;
                    Vector3 rt = Route[i].cachedGlobalPosition - CarPosition;

                    // Removes from rt its part along the segment, leaving the perpendicular from
                    // the car to the line; CarPosition plus this is the foot point.
                    Vector3 vectorToLine = rt - Vector3.Dot(rt, direction) * direction;
                    float currentSqrDistance = vectorToLine.sqrMagnitude;

                    if (currentSqrDistance < _sqrDistanceFromPath) {
                        _sqrDistanceFromPath = currentSqrDistance;
                        _pathPosition = CarPosition + vectorToLine;
                        // The ratio uses squared lengths, so a foot 5 units along a 10-unit
                        // segment gives 25 / 100 = 0.25, not 0.5.
                        _pathPositionDelta = i + (_pathPosition - Route[i].cachedGlobalPosition).sqrMagnitude / (Route[i + 1].cachedGlobalPosition - Route[i].cachedGlobalPosition).sqrMagnitude;
                    }
                } else {
                    if (i > 0) { startDelta = i; }
                    // Sampling starts at the previous parameter, so the projection can only move
                    // forward along a curve.
                    for (float delta = startDelta; delta <= i + 1; delta += _calculationSteep) {
                        Vector3 position = Vector3.zero;
                        switch (Route[i + 1].transitionType) {
                            case TransitionType.CurveBezier2:
                                position = TrafficUtils.Bezier2(Route[i].cachedGlobalPosition, Route[i + 1].cachedGlobalPosition, Route[i + 1].curvePoint1, delta - i);
                                break;
                            case TransitionType.CurveBezier3:
                                position = TrafficUtils.Bezier3(Route[i].cachedGlobalPosition, Route[i + 1].cachedGlobalPosition, Route[i].cachedGlobalPosition + Route[i + 1].curvePoint2, Route[i + 1].cachedGlobalPosition + Route[i + 1].curvePoint1, delta - i);
                                break;
                        }

                        float currentSqrDistance = Vector3.SqrMagnitude(CarPosition - position);
                        if (currentSqrDistance < _sqrDistanceFromPath) {
                            _sqrDistanceFromPath = currentSqrDistance;
                            _pathPosition = position;
                            _pathPositionDelta = delta;
                            if (delta > 1) {
                                break;
                            }
                        }
                    }
                }
            }

            // The car has passed the segment when the parameter is at least 0.9. The front point
            // is dropped only if at least three remain, so Route keeps two.
            if (_pathPositionDelta >= 1 - _calculationSteep) {
                if (Route.Count >= 3) {
                    // Leaving a point that starts a new group means the car has left the crossing
                    // it came through.
                    if (Route[1].newGroup) {
                        RouteWrapper.RemoveFromCrossroad(Route[1].crossing);   
                    }
                    Route.RemoveAt(0);
                    _pathPositionDelta = 0;
                }
            }
            
            // The car is at a dead end when it is stopped and braking with no next point or group.
            // The end is reported only after the delay and while the body is off screen.
            if (TargetVelocity < 0.1f && Braking && !RouteWrapper.HasNextPoint() && !RouteWrapper.HasNextGroup()) {
                if (_timeToNoticeEnd <= 0 && (CarBody == null || !CarBody.visible)) {
                    RouteWrapper.NoticeRoadEnd();
                } else {
                    _timeToNoticeEnd -= Time.deltaTime;   
                }
            }
        }

        /// <summary>
        /// Does nothing if a connection is already chosen or the list is empty. Otherwise it takes
        /// a new choice from RouteWrapper or replays a recorded one, falls back to index 0 when the
        /// index is out of range, and sets CarTurnDirection from the chosen group's outgoing side.
        /// </summary>
        public void GetCrossRoadDirection(List<GroupConnection> list) {
            if (RouteWrapper.nextConnectionIndex != -1 || list == null || list.Count == 0) {
                return;
            }

            if (_decisionsOnCrossRoad.Count <= LastDecisionIndex) {
                _decisionsOnCrossRoad.Add(RouteWrapper.GetNextConnectionIndex(list));
                LastDecisionIndex = _decisionsOnCrossRoad.Count;
            } else {
                RouteWrapper.nextConnectionIndex = _decisionsOnCrossRoad[LastDecisionIndex];
                LastDecisionIndex += 1;
            }

            if (list.Count <= RouteWrapper.nextConnectionIndex || RouteWrapper.nextConnectionIndex == -1) {
                if (list.Count == 0) {
                    return;
                }
                RouteWrapper.nextConnectionIndex = 0;
            }

            CarTurnDirection = RouteWrapper.GetCrossroadDirection(list[RouteWrapper.nextConnectionIndex].group.outgoingSide);
        }

        /// <summary>
        /// Sets LookAheadDistance and walks Route to the point that distance ahead, extending Route
        /// as it goes.
        /// </summary>
        private void CalculateAheadPoint() {
            if (Route.Count == 0) {
                Debug.LogWarning("TRAFFIC: EMPTY ROAD", this);
                return;
            }

            CalculatePositionOnPath();

            // A car turning at a crossroad looks only frontStopOffset + 2 ahead. Otherwise the
            // distance grows with speed, from frontStopOffset when stopped to maxLookPathDistance
            // at MaxVelocity, so half speed lands halfway between them.
            if (WaitingOnCrossroad || OnCrossroad) {
                if (CarTurnDirection != Direction.Straight) {
                    LookAheadDistance = frontStopOffset + 2;
                } else {
                    LookAheadDistance = Mathf.Lerp(frontStopOffset, maxLookPathDistance, CurrentVelocity / MaxVelocity);
                }
            } else {
                LookAheadDistance = Mathf.Lerp(frontStopOffset, maxLookPathDistance, CurrentVelocity / MaxVelocity);
            }

            _currentLookAheadDistance = 0;
            float segmentLength = 0;

            int firstPointIndex = 0;
            bool keepWalking = true;

            while (_currentLookAheadDistance < LookAheadDistance && keepWalking) {
                // When the walk reaches the last known point, the next point is appended. Crossing
                // into the next group needs a green light and no braking; otherwise braking starts
                // and the road end is recorded.
                if (Route.Count == firstPointIndex + 1) {
                    if (RouteWrapper.HasNextPoint()) {
                        Route.Add(RouteWrapper.GetNextPoint());
                    } else if (!Braking && RouteWrapper.HasNextGroup() && RouteWrapper.HasGreenLight()) {
                        Route.Add(RouteWrapper.GetNextPoint());
                    } else {
                        if (!Braking) {
                            Braking = true;
                            _roadEndPos = Route[Route.Count - 1].cachedGlobalPosition;

                            // One point of the next group is still appended unless Sign is set,
                            // and the crossroad direction is chosen first.
                            if (RouteWrapper.HasNextGroup()) {
                                GetCrossRoadDirection(RouteWrapper.GetNextGroups());
                                if (!Sign) {
                                    Route.Add(RouteWrapper.GetNextPoint());   
                                }
                            }
                        }
                        break;
                    }
                }

                // The first segment is measured from the car's projected position, not from
                // Route[0].
                Vector3 startPos = firstPointIndex != 0 ? Route[firstPointIndex].cachedGlobalPosition : _pathPosition;

                if (Route.Count > 1) {
                    if (Route[firstPointIndex + 1].transitionType == TransitionType.Straight) {
                        // Segments after the first use their cached transitionLength instead of
                        // measuring.
                        segmentLength = firstPointIndex <= 0 ? Vector3.Distance(startPos, Route[firstPointIndex + 1].cachedGlobalPosition) : Route[firstPointIndex + 1].transitionLength;
                        
                        if (_currentLookAheadDistance + segmentLength <= LookAheadDistance) {
                            _currentLookAheadDistance += segmentLength;
                            LookAheadPosition = Route[firstPointIndex + 1].cachedGlobalPosition;
                            firstPointIndex++;
                        } else {
                            // Fraction of this segment still needed. With 4 covered, a segment of
                            // 10 and a target of 9: 1 - (14 - 9) / 10 = 0.5, so the point is
                            // halfway along and the total is 9.
                            float delta = 1 - (_currentLookAheadDistance + segmentLength - LookAheadDistance) / segmentLength;
                            LookAheadPosition = Vector3.Lerp(startPos, Route[firstPointIndex + 1].cachedGlobalPosition, delta);
                            _currentLookAheadDistance += delta * segmentLength;
                            keepWalking = false;
                        }
                    } else {
                        Vector3 lastPos;

                        if (Route[firstPointIndex + 1].transitionType == TransitionType.CurveBezier2) {
                            lastPos = TrafficUtils.Bezier2(Route[firstPointIndex].cachedGlobalPosition,
                                Route[firstPointIndex + 1].cachedGlobalPosition,
                                Route[firstPointIndex + 1].curvePoint1,
                                firstPointIndex != 0 ? 0 : _pathPositionDelta);    
                        } else {
                            lastPos = TrafficUtils.Bezier3(Route[firstPointIndex].cachedGlobalPosition,
                                Route[firstPointIndex + 1].cachedGlobalPosition,
                                Route[firstPointIndex].cachedGlobalPosition + Route[firstPointIndex + 1].curvePoint2,
                                Route[firstPointIndex + 1].cachedGlobalPosition + Route[firstPointIndex + 1].curvePoint1,
                                firstPointIndex != 0 ? 0 : _pathPositionDelta);
                        }

                        
                        
                        // Curves are measured by adding chord lengths between 0.1-step samples.
                        // The walk stops at the first sample past the target, so it can overshoot
                        // by up to one chord.
                        for (float delta = firstPointIndex != 0 ? 0 : _pathPositionDelta; delta < 1; delta += _calculationSteep) {
                            Vector3 nextPos;
                            if (Route[firstPointIndex + 1].transitionType == TransitionType.CurveBezier2) {
                                nextPos = TrafficUtils.Bezier2(Route[firstPointIndex].cachedGlobalPosition,
                                    Route[firstPointIndex + 1].cachedGlobalPosition,
                                    Route[firstPointIndex + 1].curvePoint1,
                                    delta + _calculationSteep);    
                            } else {
                                nextPos = TrafficUtils.Bezier3(Route[firstPointIndex].cachedGlobalPosition,
                                    Route[firstPointIndex + 1].cachedGlobalPosition,
                                    Route[firstPointIndex].cachedGlobalPosition + Route[firstPointIndex + 1].curvePoint2,
                                    Route[firstPointIndex + 1].cachedGlobalPosition + Route[firstPointIndex + 1].curvePoint1,
                                    delta + _calculationSteep);    
                            }
                            
                            segmentLength = Vector3.Distance(lastPos, nextPos);
                            _currentLookAheadDistance += segmentLength;
                            LookAheadPosition = nextPos;
                            lastPos = nextPos;
                            if (_currentLookAheadDistance >= LookAheadDistance) {
                                keepWalking = false;
                                break;
                            }
                        }
                        
                        firstPointIndex++;
                    }
                } else {
                    // With a single route point, that point itself is the look-ahead target.
                    LookAheadPosition = Route[firstPointIndex].cachedGlobalPosition;
                    _currentLookAheadDistance = Vector3.Distance(LookAheadPosition, CarPosition);
                }
            }
            
            Vector3 pathCorrectionDelta = _pathPosition - CarPosition;

            // Only when the car is more than 0.5 units off the path and the walk reached past half
            // of the span from frontStopOffset to maxLookPathDistance is the target shifted by the
            // car-to-path offset, steering the car back onto the path.
            if (pathCorrectionDelta.magnitude > 0.5f && _currentLookAheadDistance > (maxLookPathDistance - frontStopOffset) / 2f) {
                LookAheadPosition += pathCorrection * pathCorrectionDelta;
            }
        }

        /// <summary>
        /// Uses the same walk as CalculateAheadPoint over the points already in Route, without
        /// adding any. If Route has one point, _steeringPathPosition keeps its previous value.
        /// </summary>
        private void GetSteeringPoint() {
            float currentDistance = 0;
            float maxDistance = Mathf.Min(maxSteeringPathDistance, LookAheadDistance);
            float segmentLength;
            bool keepWalking = true;
            for (int i = 0; i < Route.Count - 1 && keepWalking; i++) {
                Vector3 startPos = i != 0 ? Route[i].cachedGlobalPosition : _pathPosition;
                if (Route[i+1].transitionType == TransitionType.Straight) {
                    segmentLength = Vector3.Distance(startPos, Route[i+1].cachedGlobalPosition);
                    if (currentDistance + segmentLength <= maxDistance) {
                        currentDistance += segmentLength;
                        _steeringPathPosition = Route[i+1].cachedGlobalPosition;
                    } else {
                        float delta = 1 - (currentDistance + segmentLength - maxDistance) / segmentLength;
                        _steeringPathPosition = Vector3.Lerp(startPos, Route[i+1].cachedGlobalPosition, delta);
                        currentDistance += delta * segmentLength;
                        break;
                    }
                } else {
                    Vector3 lastPos;

                    if (Route[i+1].transitionType == TransitionType.CurveBezier2) {
                        lastPos = TrafficUtils.Bezier2(Route[i].cachedGlobalPosition,
                            Route[i+1].cachedGlobalPosition,
                            Route[i+1].curvePoint1,
                            i != 0 ? 0 : _pathPositionDelta);
                    } else {
                        lastPos = TrafficUtils.Bezier3(Route[i].cachedGlobalPosition,
                            Route[i+1].cachedGlobalPosition,
                            Route[i].cachedGlobalPosition + Route[i+1].curvePoint2,
                            Route[i+1].cachedGlobalPosition + Route[i+1].curvePoint1,
                            i != 0 ? 0 : _pathPositionDelta);
                    }

                    for (float delta = i != 0 ? 0 : _pathPositionDelta; delta < 1; delta += _calculationSteep) {
                        Vector3 nextPos;
                        if (Route[i+1].transitionType == TransitionType.CurveBezier2) {
                            nextPos = TrafficUtils.Bezier2(Route[i].cachedGlobalPosition,
                                Route[i+1].cachedGlobalPosition,
                                Route[i+1].curvePoint1,
                                delta + _calculationSteep);
                        } else {
                            nextPos = TrafficUtils.Bezier3(Route[i].cachedGlobalPosition,
                                Route[i+1].cachedGlobalPosition,
                                Route[i].cachedGlobalPosition + Route[i+1].curvePoint2,
                                Route[i+1].cachedGlobalPosition + Route[i+1].curvePoint1,
                                delta + _calculationSteep);
                        }
                        segmentLength = Vector3.Distance(lastPos, nextPos);
                        currentDistance += segmentLength;
                        _steeringPathPosition = nextPos;
                        lastPos = nextPos;
                        if (currentDistance >= maxDistance) {
                            keepWalking = false;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The distance to the stop target starts at 100 units, meaning nothing to stop for.
        /// </summary>
        private void CalculateVelocity() {
            float distanceToTarget = 100f;

            if (Crashed) {
                TargetVelocity = 0;
                // A crashed car aims for zero speed with its brakes released, so it rolls freely
                // under the higher drag.
                wheelColliders[0].brakeTorque = wheelColliders[1].brakeTorque =
                    wheelColliders[2].brakeTorque = wheelColliders[3].brakeTorque = 0;
            } else {
                if (ObstacleDetected) {
                    // The stop target is the obstacle hit point less frontStopOffset, and the road
                    // end is used as well when it is nearer.
                    distanceToTarget = Vector3.Distance(CarPosition, ObstaclePosition) - frontStopOffset;
                }

                if (Braking) {
                    distanceToTarget = Mathf.Min(distanceToTarget, Vector3.Distance(CarPosition, _roadEndPos) - frontStopOffset);
                }

                // A target inside the look-ahead range makes the car match the obstacle's speed,
                // or creep at 1 toward the road end, until the gap shrinks to _startMoveDistance.
                // At that point the target speed is 0.
                if (distanceToTarget < LookAheadDistance) {
                    _startMoveDistance = GameManager.Instance.Vehicle.Rigidbody == ObstacleRigidbody ? 6 : 3;
                    
                    if (ObstacleRigidbody != null) {
                        TargetVelocity = distanceToTarget > _startMoveDistance ? ObstacleRigidbody.velocity.magnitude : 0f;   
                    } else {
                        TargetVelocity = Braking && distanceToTarget > _startMoveDistance ? 1 : 0;
                    }
                } else {
                    // Full speed is allowed when either of the next two segments is a curve, or
                    // when the look-ahead point is within about 53 degrees of straight ahead (dot
                    // 0.6). Otherwise the target is 9 and the distance is set to 0, so the brake
                    // test uses the curve's value at 0.
                    if (Route.Count > 1 && Route[1].transitionType != TransitionType.Straight ||
                        Route.Count > 2 && Route[2].transitionType != TransitionType.Straight ||
                        Vector3.Dot(CarTransform.forward, (LookAheadPosition - CarPosition).normalized) >= 0.6f) {
                        TargetVelocity = MaxVelocity;
                    } else {
                        TargetVelocity = 9;
                        distanceToTarget = 0;
                    }
                }
                
                if (Route.Count > 0) {
                    // The route group's maxAllowedSpeed, divided by unitToKm, caps the target
                    // speed.
                    TargetVelocity = Mathf.Min(TargetVelocity, TrafficManager.Instance.trafficGroups[Route[0].groupId].maxAllowedSpeed / GameManager.Instance.unitToKm);
                }
            }
            
            // The horn and blink can fire only when the car is not braking, the player's vehicle
            // is the obstacle and closer than stopDistance, the headings differ by more than about
            // 45 degrees (dot 0.7), and the cooldown has passed.
            if (!Braking && !Crashed &&
                ObstacleDetected &&
                HornAudioSource != null &&
                ObstacleRigidbody != null &&
                GameManager.Instance.Vehicle.Rigidbody == ObstacleRigidbody &&
                distanceToTarget < stopDistance &&
                Vector3.Dot(CarTransform.forward, GameManager.Instance.Vehicle.transform.forward) < 0.7f &&
                _lastHornTime + timeBetweenHorn < GameManager.Instance.ElapsedTime) {
                
                // Random.Range with ints returns 0 to 99, so each of the horn and the blink fires
                // with a 49 in 100 chance.
                if (Random.Range(0, 100) > 50 && !HornAudioSource.isPlaying) {
                    HornAudioSource.Play();
                    _lastHornTime = GameManager.Instance.ElapsedTime;
                }
                
                if (Random.Range(0, 100) > 50) {
                    CarBlink = true;
                    _lastHornTime = GameManager.Instance.ElapsedTime;
                }
            }

            float motorDelta = motorTorque;
            float brakeMax = brakeTorque;

            // Brakes only when the car is above target speed and at or above the curve's speed for
            // this distance. On an uphill segment it also brakes to hold the car when it is not
            // moving forward and the target is 0.
            wheelBraking = CurrentVelocity > TargetVelocity && CurrentVelocity >= brakingCurve.Evaluate(distanceToTarget);
            wheelBraking = wheelBraking || (Route.Count > 1 && Route[1].cachedGlobalPosition.y - Route[0].cachedGlobalPosition.y > 0.1f &&
                           _currentLocalVelocity.z <= 0 && TargetVelocity == 0);

            // On a climb of more than 0.5 units between the first two points, the rear wheels are
            // driven too, and each driven wheel gets half the motor torque.
            if (Route.Count > 1 && Route[1].cachedGlobalPosition.y - Route[0].cachedGlobalPosition.y > 0.5f && wheelBraking == false) {
                brakeMax *= 1.5f;
                motorDelta *= 0.5f;
                wheelColliders[3].motorTorque = wheelColliders[2].motorTorque = CurrentVelocity < TargetVelocity ? motorDelta : 0;    
            } else {
                wheelColliders[3].motorTorque = wheelColliders[2].motorTorque = 0;
            }

            wheelColliders[1].motorTorque = wheelColliders[0].motorTorque =
                CurrentVelocity < TargetVelocity && wheelBraking == false
                    ? motorDelta
                    : 0;
            wheelColliders[3].brakeTorque = wheelColliders[2].brakeTorque = wheelColliders[1].brakeTorque = wheelColliders[0].brakeTorque = wheelBraking ? brakeMax : 0;
        }

        /// <summary>
        /// Steers toward the steering point in the horizontal plane. The signed angle is positive
        /// when the point is to the right, because the cross product of forward and target then
        /// points up.
        /// </summary>
        private void CalculateTargetSteeringAngle() {
            Vector3 flatSteringPathPoint = _steeringPathPosition;
            flatSteringPathPoint.y = CarPosition.y;
            
            Vector3 target = (flatSteringPathPoint - CarPosition).normalized;
            Vector3 transformForward = CarTransform.forward;
            transformForward.y = 0;
            _targetSteeringAngle =
                Vector3.Angle(transformForward, target) * Mathf.Sign(Vector3.Cross(transformForward, target).y);
            // Eases the angle over about 0.15 seconds; _smoothAngle carries the rate of change
            // between calls.
            CurrentSteeringAngle = Mathf.SmoothDamp(CurrentSteeringAngle, _targetSteeringAngle, ref _smoothAngle, 0.15f);

            // Only the first two wheels steer.
            if (wheelColliders.Count >= 4) {
                wheelColliders[0].steerAngle = wheelColliders[1].steerAngle = CurrentSteeringAngle;    
            }
        }

        private float _smoothAngle;

        /// <summary>
        /// Clearing Braking lets the next CalculateAheadPoint append points from the next group.
        /// </summary>
        public void NotifyIsGreenLight() {
            Braking = false;
        }
    }
}
