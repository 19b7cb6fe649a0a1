/*
 * Tracks whether the traffic car's body is on screen. Once a crashed car has stayed off screen for
 * invisibleTime seconds, it asks TrafficManager to disable the car.
 */
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Traffic_v2 {
	public class TrafficCarBody : MonoBehaviour {
		bool _saveTime = true;
		TrafficCarBehaviour _car;
		public bool visible = false;
		public bool despawnAfterCrash = true;
		public float invisibleTime = 3;
		
		private float _invisibleStartTime = 1000;

		private void Awake() {
			_car = GetComponentInParent<TrafficCarBehaviour>();
		}

		void OnBecameVisible() {
			visible = true;
			_saveTime = true;
		}

		void OnBecameInvisible() {
			visible = false;
			// _saveTime means that only the first disappearance after the body was last seen
			// starts the countdown.
			if (_car.Crashed && despawnAfterCrash && _saveTime) {
				_saveTime = false;
				_invisibleStartTime = GameManager.Instance.ElapsedTime;
			}
		}

		void Update() {
			if (_car.Crashed && despawnAfterCrash && GameManager.Instance.ElapsedTime >= _invisibleStartTime + invisibleTime && !_saveTime) {
				TrafficManager.Instance.DisableVehicle(_car, true);
			}
		}
	}
}
