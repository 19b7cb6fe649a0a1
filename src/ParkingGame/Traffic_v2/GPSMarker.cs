using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	using ParkingGame.Gameplay;

	/// <summary>
	/// Places a marker on the map or minimap from a world position or a follow target.
	/// </summary>
	public class GPSMarker : MonoBehaviour
	{
		public bool applyRotation = false;
		public bool applyPosition = true;
		public bool minimapMarker = false; // apply off screen position (it's uso for car icons)

		public bool applyCameraRotation = false; //apply direction position related to camera rotation
		public bool constantUpdate = false;
		public float modifier = 64f;
		public float minimapMaxDistance = 90f;
		public float mapHeigth = 0f;
		public float startShowFromDistance = 0f;
		public Transform followTarget;

		protected RectTransform _rectTransform;
		protected Transform _transform;
		protected Vector3 _tmpPos;
		protected Vector3 _tmpRot;
		protected Renderer _renderer;

		//if has followTarget use position of follow target for calculation
		//targetPosition is exactly position where will placed marker
		public Vector3 targetPosition;
		protected bool _initialized;

		protected virtual void Awake()
		{
			Initialize();
		}

		protected virtual void Initialize()
		{
			// Guards against running twice, since SetTarget or SetTargetPosition may be called
			// before Awake.
			if (_initialized)
				return;
			_rectTransform = GetComponent<RectTransform>();
			_transform = GetComponent<Transform>();
			_renderer = GetComponent<Renderer>();
			_initialized = true;
		}

		public void SetTargetPosition(Vector3 pos)
		{
			targetPosition = pos;
			Initialize();
			UpdateMarker();
		}

		public void SetTarget(Transform target)
		{
			followTarget = target;
			Initialize();
			UpdateMarker();
		}

		protected void AdjustRotation()
		{
			//Adopt angle to render camare or follow target
			if (followTarget != null)
			{
				_tmpRot = _transform.eulerAngles;
				// UI rotates around Z, so the target's world yaw becomes a negated Z angle to turn
				// the icon the same way.
				_tmpRot.z = followTarget.eulerAngles.y * -1;
				_transform.eulerAngles = _tmpRot;
			}
		}

		protected void AdjustPosition()
		{
			var tmpPos = targetPosition;
			//Convert target position related to main camera position to viewport on texture UI image
			if ((GameManager.Instance.Vehicle != null) && minimapMarker && (_renderer != null))
			{
				// Flattens to the vehicle's height so the distance and direction only use the
				// ground plane.
				tmpPos.y = GameManager.Instance.Vehicle.transform.position.y;
				var dirPos = tmpPos - GameManager.Instance.Vehicle.transform.position;
				var distance = dirPos.magnitude;
				//set marker visible only close points
				if ((startShowFromDistance == 0) || distance <= startShowFromDistance)
				{
					_renderer.enabled = true;
				}
				else
				{
					_renderer.enabled = false;
					return;
				}

				//Apply camera rotation to marker
				if (applyCameraRotation)
				{
					// Turns the direction by the negative minimap camera yaw, so the offset
					// matches the rotating minimap.
					dirPos = Quaternion.LookRotation(dirPos) *
					         Quaternion.Euler(0, -1*TrafficGPS.Instance.minimapCamera.transform.eulerAngles.y, 0) *
					         new Vector3(0, 0, 1f);
				}
				else
					dirPos.Normalize();

				if (PlayerInput.Instance.ReverseSteering)
				{
					dirPos.x *= -1;
				}
				
				//convert target position to viewport position
				//position get relative to RenderTarget scale
				distance = Mathf.Min(distance, minimapMaxDistance);
				// Example: orthographicSize 100, modifier 64, distance 90 gives an offset of
				// 2/100*64*90 = 115.2 along the direction.
				tmpPos = dirPos * 2 / TrafficGPS.Instance.minimapCamera.orthographicSize * modifier * distance;
			}
				//Not minimap positioning.
				//for example it could be map
			else if (!minimapMarker)
			{
				tmpPos *= modifier;
			}

			//After all convert position to screen
			tmpPos.y = tmpPos.z;
			tmpPos.z = 0;
			if (_rectTransform != null)
			{
				_rectTransform.anchoredPosition = tmpPos;
			}
			else
			{
				_transform.localPosition = tmpPos;
			}
		}

		private void UpdateMarker()
		{
			//Update position if has follow target
			if (followTarget != null)
			{
				targetPosition = followTarget.position;
			}

			if (applyRotation)
			{
				AdjustRotation();
			}
			if (applyPosition)
			{
				AdjustPosition();
			}
		}

		protected void Update()
		{
			if (constantUpdate)
			{
				UpdateMarker();
			}
		}
	}
}

/// <summary>
/// Registers itself as the GPS minimap; TrafficGPS must exist before this Awake.
/// </summary>
public class GPSMiniMap : MonoBehaviour
{
	public GameObject trafficCarIconPrefab;

	private void Awake()
	{
		ParkingGame.Traffic_v2.TrafficGPS.Instance.Minimap = this;
	}

	public GameObject RegisterTrafficCar(Transform target)
	{
		var iconGo = Instantiate(trafficCarIconPrefab);
		var marker = iconGo.GetComponent<ParkingGame.Traffic_v2.GPSMarker>();
		marker.transform.parent = transform;
		// Icons start inactive; whoever receives the object turns it on.
		marker.gameObject.SetActive(false);
		marker.SetTarget(target);
		return marker.gameObject;
	}
}
