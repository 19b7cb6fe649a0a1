using System;
using UnityEngine;
using ParkingGame.Gameplay;

namespace CyroRex
{
	/// <summary>
	/// Plays the recorded ghost run of the current level on the ghost object. The run is the
	/// GhostRecordsTable in the XML text resource ghostResourcePath + level name; PlayGhost starts
	/// it from its first frame.
	/// </summary>
	public class GhostManager : MonoBehaviour
	{
		public Transform ghost;
		public Transform[] ghostWheels;
		public string ghostResourcePath = "Ghosts/";

		private GhostRecordsTable records;
		private float playbackTime;
		private int frame;
		private bool playing;

		private static GhostManager instance;

		public static GhostManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(GhostManager)) as GhostManager;
				}
				return instance;
			}
		}

		public bool IsLoaded { get; private set; }

		public event Action GhostLoaded;

		void Awake()
		{
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		}

		void OnDestroy()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
			}
		}

		void HandleLevelLoaded()
		{
			playing = false;
			ghost.gameObject.SetActive(false);

			TextAsset data = Resources.Load(ghostResourcePath + Settings.GameSettings.Instance.loadedLevelSettings.LevelName) as TextAsset;
			records = data != null ? Serializer.DeserializeXML<GhostRecordsTable>(data.bytes) : null;
			IsLoaded = records != null && records.Count > 0;

			if (IsLoaded && GhostLoaded != null)
			{
				GhostLoaded();
			}
		}

		public void PlayGhost()
		{
			if (!IsLoaded)
			{
				return;
			}
			playbackTime = 0f;
			frame = 0;
			playing = true;
			ghost.gameObject.SetActive(true);
			SetFrame(records.Data[0]);
		}

		void Update()
		{
			if (!playing || GameManager.Instance.IsPaused)
			{
				return;
			}

			playbackTime += Time.deltaTime;
			// Shows the last frame recorded at or before the playback time; the ghost stays at
			// the end of its run.
			while (frame + 1 < records.Count && records.Data[frame + 1].FrameTime <= playbackTime)
			{
				frame++;
			}
			SetFrame(records.Data[frame]);
			playing = frame + 1 < records.Count;
		}

		void SetFrame(GhostRecord record)
		{
			ghost.position = new Vector3(record.BodyPosition_x, record.BodyPosition_y, record.BodyPosition_z);
			ghost.rotation = new Quaternion(record.BodyRotation_x, record.BodyRotation_y, record.BodyRotation_z, record.BodyRotation_w);
			for (int i = 0; ghostWheels != null && i < ghostWheels.Length && i < record.WheelsRotations_x.Length; i++)
			{
				ghostWheels[i].localRotation = new Quaternion(record.WheelsRotations_x[i], record.WheelsRotations_y[i], record.WheelsRotations_z[i], record.WheelsRotations_w[i]);
			}
		}
	}
}
