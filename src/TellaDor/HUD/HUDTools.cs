/*
 * Static helpers for Unity GameObject hierarchies: creating children that take the parent's layer
 * and a reset local transform, testing whether objects are active, destroying objects or all
 * children with the call that suits play or edit mode, and activating objects. SetActive with
 * state true activates the object and, in compatibility mode, goes down the hierarchy activating
 * every child of a level where no child is active.
 */
using System.Diagnostics;
using UnityEngine;

namespace TellaDor.HUD
{
	public static class HUDTools
	{
		public static GameObject AddChild (GameObject parent)
		{
			return AddChild(parent, true);
		}
		
		public static GameObject AddChild (GameObject parent, bool undo)
		{
			GameObject go = new GameObject();
			
			if (parent != null)
			{
				Transform t = go.transform;
				// SetParent with false keeps the local values, which are then reset so the child
				// sits at the parent's origin with unit scale.
				t.SetParent(parent.transform, false);
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
				go.layer = parent.layer;
			}
			return go;
		}
		
		public static GameObject AddChild (GameObject parent, GameObject prefab)
		{
			// Instantiate copies the prefab; the copy then gets the same reparenting and reset as
			// a new empty child.
			GameObject go = GameObject.Instantiate(prefab);
			
			if (go != null && parent != null)
			{
				Transform t = go.transform;
				t.SetParent(parent.transform, false);
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
				go.layer = parent.layer;
			}
			return go;
		}
		
		
		[DebuggerHidden]
		[DebuggerStepThrough]
		public static bool GetActive (Behaviour mb)
		{
			// The bool conversion of a Unity object is false for null or destroyed objects, so
			// this needs no separate null check.
			return mb && mb.enabled && mb.gameObject.activeInHierarchy;
		}
		
		[DebuggerHidden]
		[DebuggerStepThrough]
		public static bool GetActive (GameObject go)
		{
			return go && go.activeInHierarchy;
		}
		
		[DebuggerHidden]
		[DebuggerStepThrough]
		public static void SetActiveSelf (GameObject go, bool state)
		{
			go.SetActive(state);
		}

		public static void Destroy (UnityEngine.Object obj)
		{
			if (obj)
			{
				if (obj is Transform)
				{
					Transform t = obj as Transform;
					GameObject go = t.gameObject;


					// In play mode Destroy is deferred, so the object is unparented first so that
					// it leaves its parent's children at once.
					if(Application.isPlaying)
					{
						t.SetParent(null, false);
						GameObject.Destroy(go);
					}
					else
						GameObject.DestroyImmediate(go);

				}
				else if (obj is GameObject)
				{
					GameObject go = obj as GameObject;
					Transform t = go.transform;
					
					if(Application.isPlaying)
					{
						t.SetParent(null, false);
						GameObject.Destroy(go);
					}
					else
						GameObject.DestroyImmediate(go);
				}
				else
				{
					if(Application.isPlaying)
						UnityEngine.Object.Destroy(obj);
					else
						UnityEngine.Object.DestroyImmediate(obj);
				}
			}
		}

		public static void DestroyChildren(Transform t)
		{
			bool playing = Application.isPlaying;
			
			// Child 0 is taken each time because each branch removes it from t straight away,
			// unparenting it in play mode or destroying it in edit mode; otherwise childCount
			// would not drop and the loop would not end.
			while (t.childCount != 0)
			{
				Transform children = t.GetChild(0);

				if(playing)
				{
					children.SetParent(null, false);
					GameObject.Destroy(children.gameObject);
				}
				else
				{
					GameObject.DestroyImmediate(children.gameObject);
				}
			}
		}

		public static void DestroyImmediate (UnityEngine.Object obj)
		{
			if (obj != null)
			{
				// This tests isEditor, not isPlaying, so in the editor DestroyImmediate is used
				// even during play.
				if (Application.isEditor)
					UnityEngine.Object.DestroyImmediate(obj);
				else
					UnityEngine.Object.Destroy(obj);
			}
		}
		
		static void Deactivate (Transform t) { SetActiveSelf(t.gameObject, false); }
		
		
		public static void SetActive (GameObject go, bool state)
		{
			SetActive(go, state, true);
		}
		
		public static void SetActive (GameObject go, bool state, bool compatibilityMode)
		{
			if (go)
			{
				if (state)
				{
					Activate(go.transform, compatibilityMode);
				}
				else
				{
					Deactivate(go.transform);
				}
			}
		}

		static void Activate (Transform t) { Activate(t, false); }

		static void Activate (Transform t, bool compatibilityMode)
		{
			SetActiveSelf(t.gameObject, true);

			// When none of the children is active, activate all of them
			if (compatibilityMode)
			{
				// Example: if any child is already active, stop here; if all three children are
				// inactive, each is activated, recursively.
				for (int i = 0, imax = t.childCount; i < imax; ++i)
				{
					if (t.GetChild(i).gameObject.activeSelf)
						return;
				}
				for (int i = 0, imax = t.childCount; i < imax; ++i)
				{
					Activate(t.GetChild(i), true);
				}
			}
		} 
	}
}
