/*
 * Turns this level element into a trigger volume that reacts when an object on the "Vehicle" layer
 * enters it while the game is not paused: it raises WaypointVisited, hides one set of registered
 * walls and shows another. A particle visual is loaded from Resources once the game's vehicle
 * exists, chosen by waypointVisualType, and falls back to waypointVisualPath when no typed visual
 * was built. The waypoint registers with WaypointManager in Start and unregisters in OnDestroy.
 * Its index and visual type are read from and written to the element parameter dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Traffic_v2;

namespace ParkingGame.Waypoints{
	public class Waypoint : LevelElement {
		public WaypointVisual waypointVisualInstance;
		public WaypointVisualType waypointVisualType;
		public string waypointVisualPath = "Prefabs/Particles/waypoint";
		/// <summary>
		/// SetupVisual indexes this array by the integer value of waypointVisualType, so the
		/// entries must follow the enum's order.
		/// </summary>
		public string[] waypointVisualPathTab = new string[]{
			"Prefabs/Particles/waypoint",//Default
			"Prefabs/Particles/WayPointRoundNew", //Ring
			"Prefabs/Particles/WayPointLetter", //LetterBox
			"Prefabs/Particles/WayPointColumn" // Column
			};

		/// <summary>
		/// Stays -1 until ElementParametersLoaded copies it from the "index" parameter.
		/// </summary>
		[WaypointIndex] public int index = -1;

		public int Index {
			get { return index; }
			set { index = value; }
		}

		public int Group { get; set; }

		protected int vehicleLayer;

		private TrafficPointData _trafficPoint;

		/// <summary>
		/// The cast assumes the first Collider on this object is a BoxCollider, and Center adds
		/// that collider's local center to the world position.
		/// </summary>
		BoxCollider BoxCollider { get { return (BoxCollider)GetComponent<Collider>(); } }
		public Vector3 Center { get { return transform.position + BoxCollider.center; } }

		public virtual bool IsVisited { get; set; }
	
		private List<GameObject> wallsToActivate = new List<GameObject>();
		private List<GameObject> wallsToDeActivate = new List<GameObject>();

		public event Action<Waypoint> WaypointVisited;

		protected override void Awake() {

			wallsToActivate.Clear ();
			wallsToDeActivate.Clear ();


			base.Awake();

			vehicleLayer = LayerMask.NameToLayer("Vehicle");

			// If the vehicle is not loaded yet, building the visual waits for the VehicleLoaded
			// event.
			if (GameManager.Instance.Vehicle != null)
				InitVisuals();
			else
				GameManager.Instance.VehicleLoaded += InitVisuals;
		}

		protected virtual void Start() {
			if (WaypointManager.Instance)
				WaypointManager.Instance.RegisterClient(this);
		}

		/// <summary>
		/// Clearing the event drops every subscriber, and removing InitVisuals covers a waypoint
		/// destroyed before any vehicle loaded.
		/// </summary>
		protected override void OnDestroy() {
			base.OnDestroy();

			if (WaypointManager.Instance)
				WaypointManager.Instance.RemoveClient(this);
			WaypointVisited = null;

			if (GameManager.Instance)
				GameManager.Instance.VehicleLoaded -= InitVisuals;
		}

		public virtual void OnTriggerEnter(Collider collider) {
			// Every qualifying entry calls VisitWaypoint; IsVisited is not checked here.
			if(collider.gameObject.layer == vehicleLayer && !GameManager.Instance.IsPaused) {
				VisitWaypoint();
			}
		}

		public override void ResetObjectState() {
			base.ResetObjectState();

			// The visited flag is cleared and the visual is hidden at zero visibility.
			IsVisited = false;

			SetActive(0f);
		}


		void InitVisuals() {
			// The handler unsubscribes itself first, so later VehicleLoaded events do not build a
			// second visual.
			GameManager.Instance.VehicleLoaded -= InitVisuals;

			SetupVisual();
		}


		//Method to determine which WayPoint Display to show
		protected virtual void SetupVisual() {
			// Outside play mode no visual is created.
			if (Application.isPlaying) {
				switch(waypointVisualType){
				case WaypointVisualType.Ring:
					if (waypointVisualPathTab.Length > (int)waypointVisualType) {
						GameObject prefab = Resources.Load(waypointVisualPathTab[(int)waypointVisualType]) as GameObject;
						if (prefab == null)
							break;
						prefab = Instantiate(prefab);
						waypointVisualInstance = prefab.GetComponent<WaypointVisual>();
						BoxCollider collider = (BoxCollider)GetComponent<Collider> ();
						// The collider size is multiplied by the local scale, e.g. size (2,2,2)
						// with scale (3,1,3) gives (6,2,6).
						var size =  Vector3.Scale (collider.size, transform.localScale);
						waypointVisualInstance.Size = size;
						
						waypointVisualInstance.Position = transform.position;
						waypointVisualInstance.transform.localRotation = transform.localRotation;
						waypointVisualInstance.transform.parent = transform;

						// After parenting, the ring's local scale is forced to 0.1 on every axis.
						waypointVisualInstance.transform.localScale = new Vector3(0.1f,0.1f,0.1f);

						ParticleWaypointVisualCircle c;
						c = waypointVisualInstance.GetComponent<ParticleWaypointVisualCircle> ();
						if (c != null)
							foreach (var ps in c.particles) {
								// Each particle system's start size is one third of the scaled
								// width, e.g. 6 / 3 = 2.
								ps.startSize = size.x / 3f;
							} 
						
						// A new visual starts hidden until SetActive is called with a non-zero
						// value.
						SetActive(0f);
					}
					break;
				case WaypointVisualType.Column:
					if (waypointVisualPathTab.Length > (int)waypointVisualType) {
						GameObject prefb1 = Resources.Load(waypointVisualPathTab[(int)waypointVisualType]) as GameObject;
						if (prefb1 == null)
							break;
						prefb1 = Instantiate(prefb1);
						waypointVisualInstance = prefb1.GetComponent<WaypointVisual>();
						BoxCollider collider1 = (BoxCollider)GetComponent<Collider> ();
						var size1 =  Vector3.Scale (collider1.size, transform.localScale);
						waypointVisualInstance.Size = size1;
				
						// The column is lowered by a quarter of its height, e.g. a height of 4
						// moves it 1 unit down.
						waypointVisualInstance.Position = transform.position + Vector3.down * waypointVisualInstance.Size.y / 4;
						waypointVisualInstance.transform.localRotation = transform.localRotation;
						waypointVisualInstance.transform.parent = transform;

						SetActive(0f);
					}
					break;
				case WaypointVisualType.Letterbox:
					if (waypointVisualPathTab.Length > (int)waypointVisualType) {
						GameObject prefab1 = Resources.Load(waypointVisualPathTab[(int)waypointVisualType]) as GameObject;
						if (prefab1 == null)
							break;
						prefab1 = Instantiate(prefab1);
						waypointVisualInstance = prefab1.GetComponent<WaypointVisual>();
						BoxCollider collider2 = (BoxCollider)GetComponent<Collider> ();
						var size2 =  Vector3.Scale (collider2.size, transform.localScale);
						waypointVisualInstance.Size = size2;
						
						waypointVisualInstance.Position = transform.position;
						waypointVisualInstance.transform.localRotation = transform.localRotation;
						waypointVisualInstance.transform.parent = transform;
						
						SetActive(0f);
					}
					break;
				}

				// No visual set up yet, adding the default one
				if (waypointVisualInstance == null) {
					GameObject prefab1 = Resources.Load(waypointVisualPath) as GameObject;
					prefab1 = Instantiate(prefab1);
					waypointVisualInstance = prefab1.GetComponent<WaypointVisual>();
					BoxCollider collider2 = (BoxCollider)GetComponent<Collider> ();
					var size2 =  Vector3.Scale (collider2.size, transform.localScale);
					waypointVisualInstance.Size = size2;
					
					waypointVisualInstance.Position = transform.position;
					waypointVisualInstance.transform.localRotation = transform.localRotation;
					waypointVisualInstance.transform.parent = transform;
					
					SetActive(0f);
				}
			}
		}

		/// <summary>
		/// A visibility of exactly zero disables the visual; any other value enables it with that
		/// visibility.
		/// </summary>
		public virtual void SetActive(float visibility) {
			if (waypointVisualInstance) {
				waypointVisualInstance.Visibility = visibility;
				if (visibility == 0f)
					waypointVisualInstance.Enabled = false;
				else
					waypointVisualInstance.Enabled = true;
			}
		}


		protected override void ElementParametersLoaded() {
			base.ElementParametersLoaded();

			if (elementParameters != null) { 
				Index = (int)elementParameters["index"]; 
								
				// Levels saved without "visualType" fall back to the Default visual.
				if(elementParameters.ContainsKey("visualType"))
					waypointVisualType = (WaypointVisualType)elementParameters["visualType"]; 
				else
					waypointVisualType = WaypointVisualType.Default; 
			}
		}

		protected override void ElementParametersSaving() {
			base.ElementParametersSaving();

			if (elementParameters == null)
				elementParameters = new Dictionary<object, object>();

			elementParameters["index"] = Index;
			// Stored as an int so it comes back through the enum cast in ElementParametersLoaded.
			elementParameters["visualType"] = (int)waypointVisualType;
		}

		public void registerWallToActivate(GameObject obj)
		{
			wallsToActivate.Add (obj);
			// A wall to activate is hidden as soon as it is registered and only appears after a
			// visit.
			ActivateWalls (false);
		}

		public void registerWallToDeactivate(GameObject obj)
		{
			wallsToDeActivate.Add (obj);
			// A wall to deactivate is shown as soon as it is registered and disappears after a
			// visit.
			DeActivateWalls (true);
		}

		void ActivateWalls(bool b)
		{
			if ( wallsToActivate != null )
			foreach (GameObject g in wallsToActivate) {
					g.SetActive (b);
				}
		}

		void DeActivateWalls(bool b)
		{
			if ( wallsToDeActivate != null )
			foreach (GameObject g in wallsToDeActivate) {
					g.SetActive (b);
				}
		}

		public virtual void VisitWaypoint() {
			// Subscribers are notified before the walls are toggled.
			OnWaypointVisited();
			DeActivateWalls (false);
			ActivateWalls (true);
		}

		void OnWaypointVisited() {
			if (WaypointVisited != null)
				WaypointVisited(this);
		}

		/// <summary>
		/// Empty hook that subclasses can override.
		/// </summary>
		public virtual void OnBecameActive() { }
	}
}
