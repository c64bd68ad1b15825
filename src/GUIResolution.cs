/*
 * Picks the deviceList entry that fits the current screen and scales the NGUI roots to that
 * entry's virtual height. Awake stores the static instance and runs GetResolution, which looks for
 * an exact pixel match first and then for the nearest aspect ratio. The chosen index is kept in
 * device and read by GetDevice and FixRoot. RefreshPanel applies the root scaling again, then
 * refreshes each GUITextureResolution under a panel. The private helpers redo widget layout,
 * rebuild panels and refit box colliders, and refreshColliders spreads this work over later
 * frames.
 */
using UnityEngine;

public class GUIResolution : MonoBehaviour {

	[System.Serializable]
	public class Device {
		public string name;
		public int width;
		public int height;
		public float pixelSize = 1f;
	}

	public Device[] deviceList;
	/// <summary>
	/// Index into deviceList chosen by GetResolution; it is -1 until an entry is chosen.
	/// </summary>
	private int device;
	/// <summary>
	/// When true, an entry also matches a screen with width and height swapped, in both the exact
	/// pass and the aspect pass.
	/// </summary>
	public bool useForBothLandscapePortrait; 
	public static GUIResolution instance;

	void Awake () {
		instance = this;
		GetResolution ();
	}
 
	public void GetResolution () {
		device = -1;
		float aspect = (float)Screen.width / (float)Screen.height;
		for (int i=0; i<deviceList.Length; i++) {
			Device d = deviceList[i];
			if (useForBothLandscapePortrait)
			{
				// The first exact match in list order wins, and the loop stops there.
				if ((d.width == Screen.width && d.height == Screen.height) || (d.width == Screen.height && d.height == Screen.width))
				{
					device = i;
					break;
				}
			}
			else if (d.width == Screen.width && d.height == Screen.height) {
				device = i;
				break;
			}
		}
		// Fallback pass by aspect ratio. With a 1920x1080 screen (about 1.78) and entries 1024x768
		// (1.33) and 1280x720 (1.78), the second entry has the smaller difference and is chosen.
		if (device == -1) {
			int bestDevice = -1;
			float bestAspectDiff = 0;
			for (int i=0; i<deviceList.Length; i++) {
				Device d = deviceList[i];
				float deviceAspect = (float)d.width / (float)d.height;
				checkAspect(aspect, deviceAspect, ref i, ref bestAspectDiff, ref bestDevice);
				if (useForBothLandscapePortrait)
				{
					// The same entry's rotated ratio is also tried, so a 720x1280 entry can match
					// a 1280x720 screen.
					deviceAspect = (float)d.height / (float)d.width;
					checkAspect(aspect, deviceAspect, ref i, ref bestAspectDiff, ref bestDevice);
				}
			}
			device = bestDevice;
		}
	}

	void checkAspect (float aspect, float deviceAspect, ref int i, ref float bestAspectDiff, ref int bestDevice) {
		float aspectDiff = Mathf.Abs (aspect - deviceAspect);
		// The first candidate is always taken. After that, only a strictly smaller difference
		// replaces it, so on a tie the earlier entry stays.
		if (bestDevice == -1) {
			bestAspectDiff = aspectDiff;
			bestDevice = i;
		} else if (aspectDiff < bestAspectDiff) {
			bestAspectDiff = aspectDiff;
			bestDevice = i;
		}
	}

	public Device GetDevice () {
		return deviceList[device];
	}

	public void RefreshPanel (GameObject go) {
		// Root scaling runs first, so each GUITextureResolution refreshes against the new root
		// height.
		FixRoot ();
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget> ();
		if (widgets != null) {
			foreach (UIWidget wget in widgets) {
				GUITextureResolution g = wget.GetComponent <GUITextureResolution> ();
				if (g != null) {
					g.Refresh ();
				}
			}
		}
	}

	void FixRoot () {
		int width = deviceList [device].width;
		int height = deviceList [device].height;
		// Example: a height of 768 with pixelSize 2 gives a manual height of 1536.
		int manualHeight = (int)(height * deviceList [device].pixelSize);
		
		if (useForBothLandscapePortrait) {
			float aspect = (float)Screen.width / (float)Screen.height;
			float deviceAspect = (float)deviceList [device].width / (float)deviceList [device].height;
			float aspectDiff = Mathf.Abs (aspect - deviceAspect);
			// When the screen is rotated relative to the entry (its rotated aspect is the nearer
			// one, as GetResolution chose it), its width becomes the height.
			if( Mathf.Abs (aspect - 1f / deviceAspect) < aspectDiff ) {
				manualHeight = (int)(width * deviceList [device].pixelSize);
			}
		}

		// FindObjectsOfTypeAll also returns inactive roots, so hidden UI is scaled as well.
		UIRoot[] rt = Resources.FindObjectsOfTypeAll (typeof(UIRoot)) as UIRoot[];
		if (rt == null || rt.Length == 0) {
			Debug.LogWarning ("retinaPro; Could not find the UIRoot. Please add a UIRoot to your scene. The manual height will be set to :" + manualHeight);
			return;
		}
		
		foreach (UIRoot root in rt) {
			// Roots tagged NonResizableUIRoot keep their own scaling.
			if (root.gameObject.tag.Equals ("NonResizableUIRoot")) {
				continue;
			}
			// Manual, minimum and maximum heights all get the same value, which fixes the root's
			// virtual height whatever the screen size.
			root.scalingStyle = UIRoot.Scaling.Constrained;
			root.manualHeight = manualHeight;
			root.minimumHeight = manualHeight;
			root.maximumHeight = manualHeight;
		}
	}

	/// <summary>
	/// Redoes the layout of a subtree. Widgets are made pixel perfect and marked changed. When go
	/// holds a panel, the CreatePanel broadcast rebuilds it both before and after that pass.
	/// </summary>
	void RefreshVisible (GameObject go) {
		if (go == null) {
			return;
		}
		UIPanel panel = go.GetComponent<UIPanel> ();
		if (panel != null) {
			NGUITools.MarkParentAsChanged (go);
			// With DontRequireReceiver, the broadcast passes objects that have no CreatePanel
			// method without an error.
			go.BroadcastMessage("CreatePanel", SendMessageOptions.DontRequireReceiver);
		}

		UIWidget wWget = go.GetComponent<UIWidget> ();
		if (wWget != null) {
			wWget.MakePixelPerfect ();
			wWget.MarkAsChanged ();
		}
		UIWidget[] wWgets = go.GetComponentsInChildren<UIWidget> ();
		if (wWgets != null) {
			foreach (UIWidget wget in wWgets) {
				wget.MakePixelPerfect ();
				wget.MarkAsChanged ();
			}
		}
		
		if (panel != null) {
			panel.Refresh ();
			go.BroadcastMessage("CreatePanel", SendMessageOptions.DontRequireReceiver);
			NGUITools.MarkParentAsChanged (go);
		}
	}

	System.Collections.IEnumerator refreshColliders (GameObject go) {
		// Each WaitForEndOfFrame resumes after the current frame has rendered. So one refresh runs
		// first, two frames later the collider fit and another refresh, and one frame after that a
		// last refresh.
		yield return new WaitForEndOfFrame ();
		RefreshVisible (go);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		FixColliders (go);
		RefreshVisible (go);
		yield return new WaitForEndOfFrame ();
		RefreshVisible (go);
		yield return null;
	}

	void FixColliders (GameObject go) {
		if (go == null) {
			return;
		}
		UIPanel panel = go.GetComponent<UIPanel> ();
		BoxCollider collider = go.GetComponent<BoxCollider> ();
		if (collider != null) {
			// Only objects that already carry a BoxCollider are handed to AddWidgetCollider: go
			// itself first, then its children.
			NGUITools.AddWidgetCollider (collider.gameObject);
		}
		BoxCollider[] children = go.GetComponentsInChildren<BoxCollider> ();
		if (children != null) {
			foreach (BoxCollider child in children) {
				NGUITools.AddWidgetCollider (child.gameObject);
			}
		}
		if (panel != null) {
			go.BroadcastMessage("CreatePanel", SendMessageOptions.DontRequireReceiver);
			panel.Refresh ();
		}
	}
}
