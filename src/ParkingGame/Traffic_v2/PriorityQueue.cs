using System.Collections.Generic;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// Binary min-heap of groups on AStarCost; the root is the cheapest group.
	/// </summary>
	public class PriorityQueue
	{
		public List<TrafficLineGroup> heap = new List<TrafficLineGroup>();

		public void Clear()
		{
			heap.Clear();
		}

		public void Insert(TrafficLineGroup group)
		{
			heap.Add(group);
			int i = heap.Count - 1;
			// The parent of i is at (i - 1) / 2, so index 5 has its parent at 2. Equal costs do
			// not swap.
			while (i > 0 && heap[(i - 1) / 2].AStarCost > heap[i].AStarCost)
			{
				Swap(i, (i - 1) / 2);
				i = (i - 1) / 2;
			}
		}

		public TrafficLineGroup RemoveRoot()
		{
			// The caller must check heap.Count first, because heap[0] throws on an empty list.
			TrafficLineGroup root = heap[0];
			// With one element the root is also the last, so it is removed and SiftDown is
			// skipped.
			heap[0] = heap[heap.Count - 1];
			heap.RemoveAt(heap.Count - 1);
			if (heap.Count > 0)
			{
				SiftDown(0);
			}
			return root;
		}

		/// <summary>
		/// Restores heap order after costs of queued groups changed.
		/// </summary>
		public void BuildHeap()
		{
			// Starts at the last node with children, Count / 2 - 1, so 7 elements start at index
			// 2.
			for (int i = heap.Count / 2 - 1; i >= 0; i--)
			{
				SiftDown(i);
			}
		}

		private void SiftDown(int i)
		{
			while (true)
			{
				int smallest = i;
				// The children of i are at 2i + 1 and 2i + 2.
				int left = 2 * i + 1;
				int right = left + 1;
				if (left < heap.Count && heap[left].AStarCost < heap[smallest].AStarCost)
					smallest = left;
				if (right < heap.Count && heap[right].AStarCost < heap[smallest].AStarCost)
					smallest = right;
				if (smallest == i)
					return;
				Swap(i, smallest);
				i = smallest;
			}
		}

		private void Swap(int a, int b)
		{
			TrafficLineGroup tmp = heap[a];
			heap[a] = heap[b];
			heap[b] = tmp;
		}
	}
}
