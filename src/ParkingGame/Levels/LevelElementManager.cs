/*
 * A plain singleton, created on first access, that tracks level elements and scenery elements that
 * register themselves in Awake and leave in OnDestroy. Besides clearing, it reports bounds
 * overlaps between pairs of registered elements, and LevelElements in the scene whose positions
 * nearly coincide.
 */
using ParkingGame.Levels.Mines;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ParkingGame.Levels
{
	public class LevelElementManager
	{
		#region Fields
		private List<LevelElement> elements;
		private List<NestedLevelElement> sceneryElements;
		#endregion //Fields

		#region Singleton
		private static LevelElementManager instance;
		private LevelElementManager()
		{
			elements = new List<LevelElement>();
			sceneryElements = new List<NestedLevelElement>();
		}

		public static LevelElementManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LevelElementManager();
				}
				return instance;
			}
		}

		public List<LevelElement> Elements
		{
			get { return elements; }
		}
		#endregion //Singleton

		#region Public API
		public void RegisterClient(LevelElement element)
		{
			// Repeated registration is ignored, so each element appears at most once.
			if (!elements.Contains(element))
			{
				elements.Add(element);
			}
		}
		public void RemoveClient(LevelElement element)
		{
			elements.Remove(element);
		}
		public void RegisterClient(NestedLevelElement element)
		{
			if (!sceneryElements.Contains(element))
			{
				sceneryElements.Add(element);
			}
		}

		public void RemoveClient(NestedLevelElement element)
		{
			sceneryElements.Remove(element);
		}

		public void ClearScenery()
		{
			foreach (var sceneryElement in sceneryElements)
			{
				// Object.Destroy takes effect at the end of the frame, when each element's
				// OnDestroy removes it from this list, so the loop does not change the list while
				// iterating.
				UnityEngine.Object.Destroy(sceneryElement.gameObject);
			}
		}
		
		public LevelElement[] GetAllElements()
		{
			// Searches the loaded scene for active LevelElement objects instead of using the
			// registered list.
			return UnityEngine.Object.FindObjectsOfType(typeof(LevelElement)) as LevelElement[];
		}

		public void ClearElements()
		{
			DestroyElements(elements);
		}

		private void DestroyElements (List<LevelElement> elements)
		{
			var elems = GetAllElements();

			foreach (LevelElement element in elems) 
			{
				if (element != null)
				{
					// DestroyImmediate runs OnDestroy at once, which removes the element from the
					// registered list; looping over the found array keeps that from disturbing the
					// iteration.
					UnityEngine.Object.DestroyImmediate (element.gameObject);
				}
			}
			
			// Drops registered entries that the scene search did not find.
			elements.Clear();
		}

		public List<GameObject[]> GetIntersections()
		{
			Bounds[] bounds = new Bounds[elements.Count];

			for (int i = 0; i < elements.Count; i++)
			{
				bounds[i] = Util.CalculateObjectBounds(elements[i].gameObject);
			}

			List<GameObject[]> intersections = new List<GameObject[]>();

			for (int i = 0; i < bounds.Length; ++i)
			{
				Bounds currentObjectBounds = bounds[i];

				// Starting j at i + 1 tests each unordered pair once and never pairs an element
				// with itself; 4 elements give 6 tests.
				for (int j = i + 1; j < bounds.Length; ++j)
				{
					if (currentObjectBounds.Intersects(bounds[j]))
					{
						intersections.Add(new GameObject[]{elements[i].gameObject, elements[j].gameObject});
					}
				}
			}

			return intersections;


		}

		public Tuple<LevelElement, LevelElement>[] GetDuplicates()
		{
			List<Tuple<LevelElement, LevelElement>> tupleList = new List<Tuple<LevelElement, LevelElement>>();
			LevelElement[] elems = GetAllElements();

			for (int i =0 ; i < elems.Length; i++)
			{
				for (int j = i + 1; j < elems.Length; j++ )
				{
					// Positions closer than 0.01 units count as duplicates. An element can appear
					// in several pairs, so three stacked elements give three pairs.
					if ((elems[i].TransformValue.Position - elems[j].TransformValue.Position).magnitude < 0.01f)
					{
						tupleList.Add(new Tuple<LevelElement, LevelElement>(elems[i], elems[j]));
					}
				}
			}

			return tupleList.ToArray();
		}
		#endregion //Public API
	}
}
