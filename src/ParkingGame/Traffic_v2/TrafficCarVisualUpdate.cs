/*
 * Copies each wheel collider's simulated pose onto its visible wheel, but only while the car body
 * is visible, the car is initialized and GameStateRecorder is recording. UpdateCarLights drives
 * the turn, crash-blink and brake lights from TrafficCarBehaviour state on a 0.5 s blink timer.
 */
namespace ParkingGame.Traffic_v2
{
	using UnityEngine;
	using System.Collections.Generic;
	using ParkingGame.Gameplay;

	/// <summary>
	/// Guarantees the _car lookup in Awake finds a component.
	/// </summary>
	[RequireComponent(typeof(TrafficCarBehaviour))]
	public class TrafficCarVisualUpdate : MonoBehaviour
	{
		public float maxVisualWheelAngle = 60;
		public GameObject leftLight;
		public GameObject rightLight;
		public GameObject stopLights;
		/// <summary>
		/// Index-matched to _car.wheelColliders and needs at least as many entries.
		/// </summary>
		public List<Transform> wheelTransforms;
		private TrafficCarBehaviour _car;
		private TrafficCarBody _body;
		private Vector3 _tmpPos;
		private Quaternion _tmpRot;
		private float _blinkTime = 0.5f;
		private float _currentBlinkTime;
		private bool _blinkEnabled = true;
		private bool _crashBlinkEnabled;
		private float _lastStopTime;
		private bool _stopEnabled;

		private void Awake()
		{
			_car = GetComponent<TrafficCarBehaviour>();
			// May be null, in which case Update only skips its visibility check.
			_body = GetComponentInChildren<TrafficCarBody>();
		}

		private void Update()
		{
			if ((_body != null && _body.visible == false) ||
				!_car.Initialized ||
				GameStateRecorder.Instance.State != GameStateRecorder.RecorderState.Recording)
				return;
			UpdateWheels();
		}

		private void UpdateWheels()
		{
			for (var i = 0; i < _car.wheelColliders.Count; i++)
			{
				// GetWorldPose includes suspension travel, steering and wheel spin.
				_car.wheelColliders[i].GetWorldPose(out _tmpPos, out _tmpRot);
				wheelTransforms[i].position = _tmpPos;
				wheelTransforms[i].rotation = _tmpRot;
			}
		}

		//traffic lights are disabled in current updater
		private void UpdateCarLights()
		{
			_currentBlinkTime += Time.deltaTime;
			if (_currentBlinkTime >= _blinkTime)
			{
				// Subtracting rather than resetting keeps the leftover time, so the blink rhythm
				// does not drift.
				_currentBlinkTime -= _blinkTime;
				// Alternates each period: it turns on only if it was off and the car is crashed or
				// CarBlink was requested. CarBlink is cleared once read.
				_crashBlinkEnabled = !_crashBlinkEnabled &&
				                     (_car.Crashed || _car.CarBlink);
				_car.CarBlink = false;
				// Turn blinking alternates in the same way and is held off while crashed or while
				// crash blinking is on.
				_blinkEnabled = !_crashBlinkEnabled &&
				                ((_car.CarTurnDirection == Direction.Left ||
				                  _car.CarTurnDirection == Direction.Right) &&
				                 !_blinkEnabled && !_car.Crashed);
			}

			if (stopLights != null)
			{

				var stopEnabled = (_car.CurrentVelocity > 0.5f && _car.Braking)
				                  || (_car.wheelBraking && _car.CurrentVelocity > 0.5f);
				// Lets the brake light change state at most once per 0.5 s of elapsed game time,
				// which stops it flickering near the speed threshold.
				if (_lastStopTime + 0.5f < GameManager.Instance.ElapsedTime &&
				    _stopEnabled != stopEnabled)
				{
					_stopEnabled = stopEnabled;
					stopLights.SetActive(stopEnabled);
					_lastStopTime = GameManager.Instance.ElapsedTime;
				}
			}


			if (leftLight != null)
			{
				// Crash blinking lights both sides together.
				leftLight
					.SetActive(((_car.CarTurnDirection == Direction.Left && _blinkEnabled) || _crashBlinkEnabled));
			}

			if (rightLight != null)
			{
				rightLight.
					SetActive(((_car.CarTurnDirection == Direction.Right && _blinkEnabled || _crashBlinkEnabled)));
			}
		}
	}
}
