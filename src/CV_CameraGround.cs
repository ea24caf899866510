/*
 * Draws the scene's colliders as colored outlines and translucent faces after the camera renders,
 * grouped by the ground physics material they use, and shows a row of toggle buttons for what to
 * draw. Start finds the camera and builds one VisualGround per ground material from
 * VPGroundMaterialManager, each holding the colliders that share its physic material. Each
 * OnPostRender clears the per-type counts, recomputes the view frustum and, when ground is set,
 * draws each debug-enabled ground. All drawing options live in the renderFlags bit field that the
 * buttons toggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ColliderView;
using UnityEngine;
using VehiclePhysics;

public class CV_CameraGround : MonoBehaviour {

	#region Member Variables

	public Color boxColor = Color.yellow;
	public Color sphereColor = Color.blue;
	public Color capsuleColor = Color.green;
	public Color meshColor = Color.magenta;
	public Color characterColor = Color.cyan;
	public Color triggerColor = Color.red;

	public float edgeAlpha = 1.0f;
	public float faceAlpha = 0.2f;

	public Color groundColor = Color.black;

	/// <summary>
	/// One counter per collider type, indexed by the Type value; it is cleared each post-render and
	/// shown on the type buttons.
	/// </summary>
	int[] guiColliderCount = new int[(int)Type.Count];
	public float guiYPosition = 1.0f;

	Camera compCamera;
	Plane[] viewFrustum;
	/// <summary>
	/// Preallocated scratch lists that AddToRenderList clears and refills on every call, so they
	/// hold only the latest batch.
	/// </summary>
	List<Collider> colliderList = new List<Collider>(2048);
	List<Collider> triggerList = new List<Collider>(2048);
	List<Collider2D> colliderList2D = new List<Collider2D>(2048);
	List<Collider2D> triggerList2D = new List<Collider2D>(2048);

	public List<VisualGround> visualGrounds;
	public bool ground;
	private VPGroundMaterialManager groundManager;

	#endregion


	#region Flags

	/// <summary>
	/// The first four values double as bit positions for the matching Flags, and Count sizes the
	/// counter array.
	/// </summary>
	public enum Type {
		Boxes,
		Spheres,
		Capsules,
		Meshes,
		Characters,
		Count,
	}

	[Flags]
	public enum Flags {
		None		   = 0,
		/// <summary>
		/// Boxes through Meshes are 1, 2, 4 and 8, so a Type value t maps to flag 1 &lt;&lt; t; the
		/// remaining bits are display options.
		/// </summary>
		Boxes          = (1 << (int)Type.Boxes),
		Spheres        = (1 << (int)Type.Spheres),
		Capsules       = (1 << (int)Type.Capsules),
		Meshes         = (1 << (int)Type.Meshes),
		NoDepth        = (1 << 4),
		NoLines        = (1 << 5),
		NoFaces        = (1 << 6),
		NoTriggers     = (1 << 7),
		NoGUI          = (1 << 8),
	}

	public void Toggle(Flags flag) {
		renderFlags ^= flag;
	}

	public void Set(Flags flag) {
		renderFlags |= flag;
	}

	public void Clear(Flags flag) {
		renderFlags &= ~flag;
	}

	public bool IsSet(Flags flag) {
		return (renderFlags & flag) != Flags.None;
	}

	public Flags renderFlags = Flags.None;

	const Flags RENDER_COLLIDERS = (Flags.Boxes | Flags.Spheres | Flags.Capsules | Flags.Meshes);

	public Color ColliderColor(CV_CameraGround.Type type) {
		switch (type) {
			case Type.Boxes:      return boxColor;
			case Type.Spheres:    return sphereColor;
			case Type.Capsules:   return capsuleColor;
			case Type.Meshes:     return meshColor;
			case Type.Characters: return characterColor;
			// Count, or any value outside the enum, has no color and throws.
			default: throw new UnityException("ColliderColor: unknown collider type: " + type);
		}
	}

	public float EdgeAlpha {
		get { return IsSet(Flags.NoLines) ? 0.0f : edgeAlpha; }
	}

	public float FaceAlpha {
		get { return IsSet(Flags.NoFaces) ? 0.0f : faceAlpha; }
	}

	#endregion


	#region Rendering

	public void Start() {
		compCamera = ColliderView.CV_Common.SafeGetComponent<Camera>(gameObject);
		InitGrounds();
	}

	public void OnPostRender() {
		Array.Clear(guiColliderCount, 0, guiColliderCount.Length);

		// The frustum is refreshed every frame before any collider is culled against it in
		// AddToRenderList.
		viewFrustum = GeometryUtility.CalculateFrustumPlanes(compCamera);


		if (ground) {
			RenderGroundInfo();
		}
	}

	void AddToRenderList(Collider[] colliders) {
		colliderList.Clear();
		triggerList.Clear();

		// Disabled colliders are dropped, triggers are dropped when NoTriggers is set, and
		// anything whose bounding box lies outside the frustum is culled; the rest are split into
		// solid and trigger lists so they can be drawn in different colors.
		for (int i = 0; i < colliders.Length; i++) {
			if (colliders[i].enabled == false) continue;
			if (colliders[i].isTrigger && IsSet(Flags.NoTriggers)) continue;
			if (GeometryUtility.TestPlanesAABB(viewFrustum, colliders[i].bounds) == false) continue;
			if (colliders[i].isTrigger) triggerList.Add(colliders[i]);
			else colliderList.Add(colliders[i]);
		}
	}

	void RenderCollision<T>(Type type) where T:Collider {
		var list = GameObject.FindObjectsOfType<T>();
		var color = ColliderColor(type);
		Collider[] array = list;

		AddToRenderList(array);

		switch (type) {
			case Type.Boxes:
				Box3D.Render(colliderList, color, EdgeAlpha, color, FaceAlpha, IsSet(Flags.NoDepth));
				Box3D.Render(triggerList, triggerColor, EdgeAlpha, triggerColor, FaceAlpha, IsSet(Flags.NoDepth));
				break;
			case Type.Spheres:
				Sphere3D.Render(colliderList, color, EdgeAlpha, color, FaceAlpha, IsSet(Flags.NoDepth));
				Sphere3D.Render(triggerList, triggerColor, EdgeAlpha, triggerColor, FaceAlpha, IsSet(Flags.NoDepth));
				break;
			case Type.Capsules:
				Capsule3D.Render(colliderList, color, EdgeAlpha, color, FaceAlpha, IsSet(Flags.NoDepth));
				Capsule3D.Render(triggerList, triggerColor, EdgeAlpha, triggerColor, FaceAlpha, IsSet(Flags.NoDepth));
				break;
			case Type.Meshes:
				Mesh3D.Render(colliderList, color, EdgeAlpha, color, FaceAlpha, IsSet(Flags.NoDepth));
				Mesh3D.Render(triggerList, triggerColor, EdgeAlpha, triggerColor, FaceAlpha, IsSet(Flags.NoDepth));
				break;
			case Type.Characters:
				Character3D.Render(colliderList, color, EdgeAlpha, color, FaceAlpha, IsSet(Flags.NoDepth));
				Character3D.Render(triggerList, triggerColor, EdgeAlpha, triggerColor, FaceAlpha, IsSet(Flags.NoDepth));
				guiColliderCount[(int)Type.Meshes] += colliderList.Count + triggerList.Count;
				break;
		}

		// Counts what passed culling, so the button counts reflect visible colliders.
		guiColliderCount[(int)type] += colliderList.Count + triggerList.Count;
	}

	void AddToRenderList2D(Collider2D[] colliders) {
		colliderList2D.Clear();
		triggerList2D.Clear();

		for (int i = 0; i < colliders.Length; i++) {
			if (colliders[i].enabled == false) continue;
			if (colliders[i].isTrigger && IsSet(Flags.NoTriggers)) continue;
			if (GeometryUtility.TestPlanesAABB(viewFrustum, colliders[i].bounds) == false) continue;
			if (colliders[i].isTrigger) triggerList2D.Add(colliders[i]);
			else colliderList2D.Add(colliders[i]);
		}
	}

	void RenderCollision2D<T>(Type type) where T:Collider2D {
		var list = GameObject.FindObjectsOfType<T>();
		var color = ColliderColor(type);
		Collider2D[] array = list;

		AddToRenderList2D(array);

		switch (type) {
			case Type.Boxes:
				Box2D.Render(colliderList2D, color, EdgeAlpha, color, FaceAlpha, IsSet(Flags.NoDepth));
				Box2D.Render(triggerList2D, triggerColor, EdgeAlpha, triggerColor, FaceAlpha, IsSet(Flags.NoDepth));
				break;
			case Type.Spheres:
				Circle2D.Render(colliderList2D, color, EdgeAlpha, color, FaceAlpha, IsSet(Flags.NoDepth));
				Circle2D.Render(triggerList2D, triggerColor, EdgeAlpha, triggerColor, FaceAlpha, IsSet(Flags.NoDepth));
				break;
			case Type.Meshes:
				// Edge colliders share the Meshes type but are drawn by Edge2D instead of Mesh2D.
				if (typeof(T) == typeof(EdgeCollider2D)) {
					Edge2D.Render(colliderList2D, color, EdgeAlpha, color, FaceAlpha, IsSet(Flags.NoDepth));
					Edge2D.Render(triggerList2D, triggerColor, EdgeAlpha, triggerColor, FaceAlpha, IsSet(Flags.NoDepth));
				} else {
					Mesh2D.Render(colliderList2D, color, EdgeAlpha, color, FaceAlpha, IsSet(Flags.NoDepth));
					Mesh2D.Render(triggerList2D, triggerColor, EdgeAlpha, triggerColor, FaceAlpha, IsSet(Flags.NoDepth));
				}
				break;
		}


		guiColliderCount[(int)type] += colliderList2D.Count + triggerList2D.Count;
    }

    #region ground stuff

	/// <summary>
	/// Can be rerun from the component's context menu to rebuild the collider lists after the scene
	/// changes. Requires a VPGroundMaterialManager in the scene and a non-null visualGrounds list.
	/// </summary>
	[ContextMenu("Refresh Colliders")]
	void InitGrounds() {
		groundManager = GameObject.FindObjectOfType<VPGroundMaterialManager>();
		var finds = GameObject.FindObjectsOfType<Collider>().ToList();
		var physMats = groundManager.groundMaterials.ToList();
		physMats.Add(groundManager.fallback);
		foreach (var physMat in physMats) {
			// Existing entries are matched by physic material, so their other settings persist and
			// only the ground material reference is refreshed; unmatched materials get a new entry
			// using groundColor.
			var existingGround = visualGrounds.FirstOrDefault(vg => vg.physicMaterial == physMat.physicMaterial);
			if (existingGround == null) {
				existingGround = new VisualGround(physMat, groundColor);
				visualGrounds.Add(existingGround);
			}
			else {
				existingGround.groundMaterial = physMat;
			}

	        // Each ground keeps the colliders whose shared physic material matches its own; a
	        // collider with no match belongs to none.
	        existingGround.colliderList = finds.Where(c => c.sharedMaterial == existingGround.physicMaterial).ToList();
	    }
    }

    void RenderGroundInfo() {
		foreach (var vg in visualGrounds) {
			RenderGround(vg);
		}
    }

    void RenderGround(VisualGround visualGround) {
	    if (!visualGround.debug) {
		    return;
	    }
	    // Refills the shared lists with this ground's enabled, visible colliders, applying the
	    // same trigger and frustum filters.
	    AddToRenderList(visualGround.colliderList.ToArray());

	    var color = visualGround.color;
	    float grip = visualGround.GetGrip();
		// Each shape is drawn only when its flag is set; box faces take the ground's grip as their
		// alpha, while the other shapes use FaceAlpha.
		if (IsSet(Flags.Boxes)) {
			Box3D.Render(visualGround.GetBaseColliders<BoxCollider>(), color, EdgeAlpha, color, grip, 
				IsSet(Flags.NoDepth));
		}
		if (IsSet(Flags.Spheres)) {
			Sphere3D.Render(visualGround.GetBaseColliders<SphereCollider>(), color, EdgeAlpha, color, FaceAlpha, 
				IsSet(Flags.NoDepth));
		}
		if (IsSet(Flags.Capsules)) {
			Capsule3D.Render(visualGround.GetBaseColliders<CapsuleCollider>(), color, EdgeAlpha, color, FaceAlpha,
				IsSet(Flags.NoDepth));
		}
		if (IsSet(Flags.Meshes)) {
			Mesh3D.Render(visualGround.GetBaseColliders<MeshCollider>(), color, EdgeAlpha, color, FaceAlpha,
				IsSet(Flags.NoDepth));
		}
    }

    #endregion

	#endregion


	#region GUI

	const int buttonCount = 8;
	const float frameRelativeW = 0.95f;
	const float frameRelativeL = 1.0f - frameRelativeW;
	const float frameRelativeH = 0.1f;
	float frameRelativeT;

	int framePixelW;
	int framePixelL;
	int framePixelH;
	int framePixelT;

	const int buttonPixelW = 87;
	const float buttonRelativeH = 0.75f;
	int buttonLengthTotal;
	int buttonPixelHeight;
	int buttonPixelPadding;
	int buttonPixelL;

	public void OnGUI() {
		if (IsSet(Flags.NoGUI)) return;

		// Layout uses frame sizes that RenderFrame computes later in this call, so buttons use the
		// previous frame's values and are zero on the first call. Example: a frame 100 pixels high
		// gives buttons 75 high, padding 12 (RoundToInt of 12.5 rounds to even) and a row length
		// of 8 × 87 + 7 × 12 = 780.
		buttonPixelHeight = Mathf.RoundToInt(framePixelH * buttonRelativeH);
		frameRelativeT = guiYPosition - frameRelativeH;
		buttonPixelPadding = Mathf.RoundToInt((framePixelH - buttonPixelHeight) * 0.5f);
		buttonLengthTotal = buttonCount * buttonPixelW + buttonPixelPadding * (buttonCount - 1);

		buttonPixelL = framePixelL + framePixelW / 2 - buttonLengthTotal / 2;

		RenderFrame();

		RenderButton("Boxes", Flags.Boxes, Type.Boxes);
		RenderButton("Capsules", Flags.Capsules, Type.Capsules);
		RenderButton("Spheres", Flags.Spheres, Type.Spheres);
		RenderButton("Meshes", Flags.Meshes, Type.Meshes);
		// These buttons toggle No flags, so their labels are inverted: a set flag shows Enable.
		RenderButton("Triggers", Flags.NoTriggers);
		RenderButton("Z-Testing", Flags.NoDepth);
		RenderButton("Lines", Flags.NoLines);
		RenderButton("Faces", Flags.NoFaces);
	}

	void RenderFrame() {
		// The frame is sized to hold the button row plus one padding on each side.
		framePixelW = Mathf.RoundToInt(buttonLengthTotal + buttonPixelPadding * 2);
		framePixelL = Mathf.RoundToInt(Screen.width / 2 - framePixelW / 2);
		framePixelH = Mathf.RoundToInt(Screen.height * frameRelativeH);
		framePixelT = Mathf.RoundToInt(Screen.height * frameRelativeT);
		GUI.Box(new Rect(framePixelL, framePixelT, framePixelW, framePixelH), "");
	}

	void RenderButton(string setting, Flags flag) {
		var pos = new Rect(buttonPixelL, framePixelT + buttonPixelPadding, buttonPixelW, buttonPixelHeight);
		string button = IsSet(flag) ? "Enable\n" : "Disable\n";
		button += setting;
		if (GUI.Button(pos, button)) Toggle(flag);
		// Advances the shared cursor so the next button lands to the right; buttons depend on
		// being drawn in order after OnGUI resets buttonPixelL.
		buttonPixelL += buttonPixelW + buttonPixelPadding;
	}

	void RenderButton(string label, Flags flag, Type type) {
		var pos = new Rect(buttonPixelL, framePixelT + buttonPixelPadding, buttonPixelW, buttonPixelHeight);

		if (IsSet(flag)) {
			label += "\nCount: " + guiColliderCount[(int)type];
		}

		if (GUI.Button(pos, label)) Toggle(flag);
		buttonPixelL += buttonPixelW + buttonPixelPadding;
	}
	#endregion
}
