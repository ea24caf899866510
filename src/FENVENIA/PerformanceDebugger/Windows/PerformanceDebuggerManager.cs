/*
 * Singleton debug window that lists window ids grouped by category, and opens or closes one window
 * component per id as a child of itself, tracked in showingWindows. An input action shows or hides
 * the manager and all its open windows, and also the vrpd object when an XR device is present. On
 * start it removes duplicate instances, hides itself, sets its height from the number of ids and
 * reopens the windows saved by SaveLayout. Zenject supplies the input service and container, and
 * new windows are injected from a scene container when one exists.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using FENVENIA.FileManager;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
	public class PerformanceDebuggerManager : BaseWindow
	{
		public GameObject vrpd;

		/// <summary>
		/// Starts true, but DoStart toggles it once, so the debugger starts hidden.
		/// </summary>
		private bool DebuggerShow = true;

		#region WindowSetup
		private Vector2 size = new Vector2(190, 30);
		protected override Vector2 WindowSize()
		{
			return size;
		}

		protected override string WindowName()
		{
			return "Debugger Manager";
		}
		#endregion

		
		private Dictionary<WindowsID.Id, BaseWindow> showingWindows = new Dictionary<WindowsID.Id, BaseWindow>();
		private IInputService inputService;
		
		List<WindowsID.Id> allIds = WindowsID.AllIds();
		List<WindowsID.Category>  allCategories = WindowsID.AllCategories();

		
		private Vector2 scroll = Vector2.zero;

		/// <summary>
		/// None means no category is expanded, so at most one category shows its buttons at a time.
		/// </summary>
		private WindowsID.Category currentOpenedCategory = WindowsID.Category.None;
		
		private DiContainer container;

		[Inject]
		private void OnInject(IInputService inputService, DiContainer container)
		{
			this.inputService = inputService;
			this.container = container;
			// When the service is already ready, InitSystem gets null and skips unsubscribing;
			// otherwise it runs from OnServiceReady and detaches itself, so the button
			// subscription is made once.
			if(inputService.IsServiceReady)
			{
				InitSystem(null);
				return;
			}
			
			inputService.OnServiceReady += InitSystem;
		}
		private void InitSystem(IService service)
		{
			if(service != null)
				inputService.OnServiceReady -= InitSystem;
			inputService.SubscribeButtonPressed(ChangeAllWindowsStatus, InputActionID.OpenCloseManagerDebugger);
		}

		private void OnDestroy()
		{
			if(inputService!=null)
				inputService.UnsubscribeButtonPressed(ChangeAllWindowsStatus, InputActionID.OpenCloseManagerDebugger);
		}

		private void ChangeAllWindowsStatus(InputEventData data)
		{
			DebuggerShow = !DebuggerShow;

			foreach (BaseWindow w in showingWindows.Values)
			{
				w.enabled = DebuggerShow;
			}
			
			// Disabling this component stops its OnGUI, which hides the manager window.
			enabled = DebuggerShow;

			if(XRUtils.DeviceIsPresent())
				vrpd.SetActive(DebuggerShow);
		}
		
		#region StartEnd
		private bool CheckDuplicateInstance()
		{
			// Awake keeps an earlier manager alive across scene loads, so a manager that finds
			// another copy destroys its own object.
			if(FindObjectsOfType<PerformanceDebuggerManager>().Length > 1)
			{
				Destroy(gameObject);
				return true;
			}

			return false;
		}
		
		protected override void DoStart()
		{
			if(CheckDuplicateInstance()) return;

			ChangeAllWindowsStatus(new InputEventData());

			vrpd.SetActive(false);

			// Sets 15 pixels of height per id: 30 / 2 * 51 = 765. This runs before base Start
			// calls Open, so the new height is applied.
			size.y = (size.y/2)*allIds.Count;
			LoadLayout();
		}
		#endregion
		
		#region Manager
		/// <summary>
		/// Print all options
		/// </summary>
		protected override void PrintWindow()
		{
			CheckDirtyOpen();
			
			scroll = GUILayout.BeginScrollView(scroll);
			
			foreach (WindowsID.Category c in allCategories)
			{
				if(c != WindowsID.Category.None)
					PrintCategory(c);
			}
			
			GUILayout.EndScrollView();
		}

		private void CheckDirtyOpen()
		{
			// ToList takes a copy because HideWindow removes entries, and removing them while
			// enumerating the dictionary itself would throw.
			foreach (var window in showingWindows.ToList())
			{
				if (window.Value.OpenIsDirty)
				{
					HideWindow(window.Key);
				}
			}
		}

		private void PrintCategory(WindowsID.Category category)
		{
			#region CategoryButton
			GUILayout.BeginHorizontal();

			if (GUILayout.Button(category.ToString()))
			{
				// Clicking the expanded category collapses it; clicking any other category expands
				// that one instead.
				currentOpenedCategory = currentOpenedCategory == category ? WindowsID.Category.None : category;
			}
			
			GUILayout.EndHorizontal();
			#endregion

			if (currentOpenedCategory != WindowsID.Category.None)
			{
				if (currentOpenedCategory == category)
				{
					foreach (WindowsID.Id i in WindowsID.GetIdsForCategory(category))
					{
						PrintButton(i);
					}
				}
			}
		}

		private void PrintButton(WindowsID.Id id)
		{
			GUILayout.BeginHorizontal(GUI.skin.box);
			if (GUILayout.Button(id.ToString()))
			{
				SwitchWindow(id);
			}
			
			GUILayout.EndHorizontal();
		}

		private void SwitchWindow(WindowsID.Id id)
		{
			if (!showingWindows.ContainsKey(id))
			{
				ShowWindow(id);
			}
			else
			{
				HideWindow(id);
			}
		}

		private void ShowWindow(WindowsID.Id id)
		{
			// A scene-level container, when present, is preferred over the manager's own container
			// for injecting the new window.
			var scenePerformanceDebugger = FindObjectOfType<ScenePerformanceDebugger>();
			GameObject g = new GameObject(id.ToString());
			var window = (BaseWindow)g.AddComponent(WindowsID.GetTypeForId(id));

			if (scenePerformanceDebugger != null)
			{
				scenePerformanceDebugger.sceneContainer.Inject(window);
			}
			else
			{
				container?.Inject(window);
			}

			g.transform.parent = transform;
			
			// The enum value doubles as the GUI window id, so open windows have different ids.
			window.windowIndex = (int)id;
			showingWindows[id] = window;
		}

		private void HideWindow(WindowsID.Id id)
		{
			Destroy(showingWindows[id].gameObject);
			showingWindows.Remove(id);
		}

		public void Save(WindowsID.Id id, string fileName)
		{
			if (!showingWindows.ContainsKey(id))
			{
				return;
			}
			
			showingWindows[id].DoSave(fileName);
		}

		public void SaveLayout()
		{
			FileWriterUtils.CreateFile("PQPerformanceLayout", "pdlt");

			foreach(WindowsID.Id id in showingWindows.Keys)
			{
				// The Save window is never written to the layout.
				if (id != WindowsID.Id.Save)
				{
					// Each record is id, rect and colour in that order; LoadLayout reads them back
					// in the same order, so the two must change together.
					FileWriterUtils.Write((int)id);
					FileWriterUtils.Write(showingWindows[id].windowPosition);
					FileWriterUtils.Write(showingWindows[id].currentColor);
				}
			}

			FileWriterUtils.CloseFile();
		}

		public bool IsOpen(WindowsID.Id id)
		{
			return showingWindows.ContainsKey(id);
		}
		
		private void LoadLayout()
		{
			// With no saved layout file, no windows are reopened.
			if (!FileReaderUtils.OpenFile("PQPerformanceLayout", "pdlt")) return;
			while (!FileReaderUtils.EndOfFile())
			{
				WindowsID.Id id = (WindowsID.Id)FileReaderUtils.ReadInt();
				// The window is created first so that the saved rect and colour overwrite its
				// defaults.
				ShowWindow(id);
				showingWindows[id].windowPosition = FileReaderUtils.ReadRect();
				showingWindows[id].currentColor = FileReaderUtils.ReadColor();
			}
			
			FileReaderUtils.CloseFile();
		}
		#endregion
	}
}
