/*
 * Bundles ghost frames with a count and a time.
 */
using UnityEngine;

namespace CyroRex
{
	[System.Serializable]
	public class GhostRecordsTable
	{
		public GhostRecordsTable ()
		{
		}

		public GhostRecordsTable (int _count, GhostRecord[] _data) : this (_count, _data, 0f)
		{
		}

		/// <summary>
		/// Copies the first _count references from _data into a new array; throws if _data holds
		/// fewer than _count entries.
		/// </summary>
		public GhostRecordsTable (int _count, GhostRecord[] _data, float _time)
		{
			Count = _count;
			Data = new GhostRecord[Count];
			Time = _time;
			for (int i = 0; i < Count; i++) {
				Data[i] = _data[i];
			}
		}

        public GhostRecord[] Data { get; set; }
        public int Count { get; set; }
        public float Time { get; set; }
    }
}
