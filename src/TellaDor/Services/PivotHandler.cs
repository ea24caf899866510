/*
 * Keeps a registry of pivots grouped by pivot type, split into local and remote sets, and cycles
 * through them for two monitors, PI and PO. Each monitor has its own cursor per type and source.
 * Pivots arrive through AddPivot, or as local pivots when the creation service reports an object
 * whose pivot has an active DRIVING entry. NextPivot advances the cursors and wraps to the start
 * of a list, while the lookup methods read the lists without moving them. Dispose empties the
 * collections and detaches from the creation event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TellaDor.Services.AWSCamera;
using System;

namespace TellaDor.Services
{
	public class PivotHandler : IDisposable
	{
		const string logTag = "PivotHandler";

		/// <summary>
		/// Per-type linked lists in registration order; a list is created only when its first pivot
		/// arrives, so no stored list is empty.
		/// </summary>
		private Dictionary<PIVOT_TYPE, LinkedList<Pivot>> localPivotsByType;
		private Dictionary<PIVOT_TYPE, LinkedList<Pivot>> remotePivotsByType;

		/// <summary>
		/// Cursor per type into the matching list, starting as null until NextPivot moves it;
		/// AddPivot creates these entries together with each new list.
		/// </summary>
		private Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentLocalPivotsInPIMonitorByType;
		private Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentLocalPivotsInPOMonitorByType;

		private Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentRemotePivotsInPIMonitorByType;
		private Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentRemotePivotsInPOMonitorByType;

		private PIVOT_TYPE currentTypeInPIMonitor;
		private PIVOT_TYPE currentTypeInPOMonitor;

		/// <summary>
		/// Holds each registered pivot once across sources and types, and is what rejects a second
		/// registration.
		/// </summary>
		private List<Pivot> allPivots;

		private IGameObjectCreationService _gameObjectCreationService;

		public PivotHandler(IGameObjectCreationService gameObjectCreationService)
		{
			_gameObjectCreationService = gameObjectCreationService;
			this.localPivotsByType = new Dictionary<PIVOT_TYPE, LinkedList<Pivot>>();
			this.remotePivotsByType = new Dictionary<PIVOT_TYPE, LinkedList<Pivot>>();

			this.currentLocalPivotsInPIMonitorByType = new Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>>();
			this.currentLocalPivotsInPOMonitorByType = new Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>>();

			this.currentRemotePivotsInPIMonitorByType = new Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>>();
			this.currentRemotePivotsInPOMonitorByType = new Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>>();

			allPivots = new List<Pivot>();
			// Dispose removes this subscription; until then the creation service keeps calling the
			// handler.
			_gameObjectCreationService.OnGameObjectCreation += HandleOnGoGameObjectCreation;
		}

		void HandleOnGoGameObjectCreation(GameObject obj)
		{
			// Only the first Pivot found on the object or its children is considered, and it is
			// registered as local.
			Pivot pivot = obj.GetComponentInChildren<Pivot>();
			if (pivot != null)
			{
				var info = pivot.GetPivotTypeInfo(PIVOT_TYPE.DRIVING);
				if (info != null && info.IsActive)
				{
					AddPivot(pivot, false);
				}
			}
		}

		public Pivot[] Pivots
		{
			get
			{
				// Returns a copy, so callers can't change the registry through the array.
				Pivot[] pivots = null;

				if (allPivots != null)
					pivots = allPivots.ToArray();

				return pivots;
			}
		}



		/// <summary>
		/// Registers the pivot in the local or remote lists of each of its active pivot types.
		/// </summary>
		/// <param name="pivot"> Pivot asociated to the actual selection</param>
		/// <param name="isRemote">Says which Pivot List should be affected, either Remote or Local</param>
		public void AddPivot(Pivot pivot, bool isRemote)
		{
			// A known pivot is ignored even if this call names the other source, so a pivot
			// belongs to one source only.
			if (allPivots.Contains(pivot))
				return;

			Debug.Log(String.Format("{0} Remote {1}", pivot, isRemote));

			allPivots.Add(pivot);


			Dictionary<PIVOT_TYPE, LinkedList<Pivot>> pivotsByType = isRemote ? this.remotePivotsByType : this.localPivotsByType;
			Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentPivotsInMonitorByType = isRemote ? this.currentRemotePivotsInPIMonitorByType : this.currentLocalPivotsInPIMonitorByType;
			Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentPivotsInOperatorMonitorByType = isRemote ? this.currentRemotePivotsInPOMonitorByType : this.currentLocalPivotsInPOMonitorByType;

			// The pivot is appended to the list of each active type it declares, so a pivot with
			// DRIVING and EXTERNAL both active lands in both lists.
			for (int i = 0; i < pivot.Pivots.Count; i++)
			{
				PivotTypeIsUsed pivotInfo = pivot.Pivots[i];
				if (!pivotInfo.IsActive)
					continue;

				if (!pivotsByType.ContainsKey(pivotInfo.pivotType))
				{
					LinkedList<Pivot> newListOfPivot = new LinkedList<Pivot>();
					newListOfPivot.AddLast(pivot);
					pivotsByType.Add(pivotInfo.pivotType, newListOfPivot);
					// Cursors for a new type start at null, which RetrievePivot reads as a
					// position before the first pivot.
					currentPivotsInMonitorByType.Add(pivotInfo.pivotType, null);
					currentPivotsInOperatorMonitorByType.Add(pivotInfo.pivotType, null);
				}
				else
				{
					pivotsByType[pivotInfo.pivotType].AddLast(pivot);
				}
			}
		}

		public LinkedList<Pivot> GetPivotsByType(PIVOT_SOURCE source, PIVOT_TYPE type)
		{
			LinkedList<Pivot> pivotsByType;

			// Returns null rather than an empty list when the source has no pivots of this type.
			if (!(source is PIVOT_SOURCE.LOCAL ? localPivotsByType : remotePivotsByType).TryGetValue(type, out pivotsByType))
			{
				return null;
			}

			return pivotsByType;
		}

		public Pivot FirstPivot(PIVOT_SOURCE source, PIVOT_TYPE type)
		{
			LinkedList<Pivot> pivotsByType = GetPivotsByType(source, type);
			// Lists are never empty once created, so First is non-null here.
			if (pivotsByType != null)
				return pivotsByType.First.Value;
			else return null;
		}

		/// <summary>
		/// Retrieves the next Pivot that should be assigned to the camera
		/// </summary>
		/// <param name="source">Local or Remote pivot. Usually definded by relative position of user</param>
		/// <param name="type">Type of pivot, INTERNAL or EXTERNAL</param>
		/// <param name="applyOn">On which camera should the camera be setup. Either POWER OPERATOR or PASSENGER</param>
		public void NextPivot(PIVOT_SOURCE source, PIVOT_TYPE type, APPLY_ON_CAMERA applyOn, out List<Pivot> pivots)
		{
			// Two slots indexed by the integer values of PI_CAMERA and PO_CAMERA, so those values
			// must be 0 and 1; a slot stays null when its monitor isn't handled or the type has no
			// pivots.
			pivots = new List<Pivot>(new Pivot[2]);


			bool handlePI = applyOn == APPLY_ON_CAMERA.PI_CAMERA || applyOn == APPLY_ON_CAMERA.BOTH;
			bool handlePO = applyOn == APPLY_ON_CAMERA.PO_CAMERA || applyOn == APPLY_ON_CAMERA.BOTH;

			var pivotsByType = GetPivotsByType(source, type);

			Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> dicPIMonitoredPivots = source == PIVOT_SOURCE.REMOTE ? currentRemotePivotsInPIMonitorByType : currentLocalPivotsInPIMonitorByType;
			Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> dicPOMonitoredPivots = source == PIVOT_SOURCE.REMOTE ? currentRemotePivotsInPOMonitorByType : currentLocalPivotsInPOMonitorByType;

			if (handlePI)
			{
				RetrievePivot(APPLY_ON_CAMERA.PI_CAMERA, type, pivots, dicPIMonitoredPivots, pivotsByType, ref currentTypeInPIMonitor);
			}
			// For BOTH only the PI cursor moves and PO gets the same pivot; the PO cursor and
			// currentTypeInPOMonitor keep their old values.
			if (handlePI && handlePO)
			{
				//if on both, just copy
				pivots[(int)APPLY_ON_CAMERA.PO_CAMERA] = pivots[(int)APPLY_ON_CAMERA.PI_CAMERA];
				return;
			}
			else if (handlePO)
			{
				RetrievePivot(APPLY_ON_CAMERA.PO_CAMERA, type, pivots, dicPOMonitoredPivots, pivotsByType, ref currentTypeInPOMonitor);
			}
		}

		private void RetrievePivot(APPLY_ON_CAMERA applyOn, PIVOT_TYPE type, List<Pivot> pivots, Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> pivotsInMonitor, LinkedList<Pivot> currentList, ref PIVOT_TYPE currentType)
		{
			if (currentList == null)
				return;

			LinkedListNode<Pivot> currentPivot;
			// AddPivot creates the cursor entry together with the list, so the lookup finds it,
			// and a null cursor restarts at the head below.
			if (!pivotsInMonitor.TryGetValue(type, out currentPivot) && currentList != null)
			{
				currentPivot = currentList.First;
			}

			LinkedListNode<Pivot> next;
			// With pivots A, B, C the calls return A for a null cursor, then B, then C, then wrap
			// to A.
			if (currentPivot == null || currentPivot.Next == null)
			{
				// currentList is non-null here; a type without pivots returned above.
				next = currentList.First;
			}
			else
			{
				next = currentPivot.Next;
			}

			pivotsInMonitor[type] = next;

			pivots[(int)applyOn] = next.Value;

			// The monitor's current-type field, passed by reference, records the type handled
			// last.
			currentType = type;
		}

		public void Dispose()
		{
			this.localPivotsByType.Clear();
			this.remotePivotsByType.Clear();
			this.currentLocalPivotsInPIMonitorByType.Clear();
			this.currentLocalPivotsInPOMonitorByType.Clear();
			this.currentRemotePivotsInPIMonitorByType.Clear();
			this.currentRemotePivotsInPOMonitorByType.Clear();
			this.allPivots.Clear();

			_gameObjectCreationService.OnGameObjectCreation -= HandleOnGoGameObjectCreation;
		}

		public Pivot GetCurrentPIPivot(PIVOT_SOURCE source, PIVOT_TYPE pivotType)
		{
			Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> dicPIMonitoredPivots = source == PIVOT_SOURCE.REMOTE ? currentRemotePivotsInPIMonitorByType : currentLocalPivotsInPIMonitorByType;
			// Throws if the type was never registered for this source, and fails on a null cursor
			// until NextPivot has moved the PI cursor for this type.
			return dicPIMonitoredPivots[pivotType].Value;
		}

		public Pivot GetPivotInPosition(int posCamera, PIVOT_SOURCE pivotSource, PIVOT_TYPE pivotType)
		{
			var list = GetPivotsByType(pivotSource, pivotType);

			if (list == null) return null;

			// posCamera counts from 0 in registration order, and ElementAt walks the linked list
			// to reach it.
			if (list.Count <= posCamera) return null;

			return list.ElementAt(posCamera);
		}

		public bool IsPivotInLocal(Pivot pivot)
		{
			// Checks the local lists of every pivot type; false when none holds the pivot.
			return localPivotsByType.Values.Any(list => list.Contains(pivot));
		}

		public bool IsPivotInRemote(Pivot pivot)
		{
			// Only the EXTERNAL list is searched, so any remote pivots require an EXTERNAL remote
			// list, or the indexer throws.
			return remotePivotsByType.Count > 0 && remotePivotsByType[PIVOT_TYPE.EXTERNAL].Contains(pivot);
		}
	}
}
