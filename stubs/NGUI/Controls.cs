// Stand-in for NGUI's controls and helpers (UIButton, UISlider, UIRoot, UICenterOnChild, NGUITools).
using UnityEngine;

public class UIButton : MonoBehaviour {
	public static UIButton current;
	public bool isEnabled = true;
	public string normalSprite;
	public Color defaultColor = Color.white, disabledColor = Color.grey;
}

public class UISlider : MonoBehaviour { public float value; }

public class UIRoot : MonoBehaviour {
	public enum Scaling { Flexible, Constrained }
	public Scaling scalingStyle;
	public int manualHeight = 720, minimumHeight = 320, maximumHeight = 1536;
}

public class UICenterOnChild : MonoBehaviour {
	// Brings the target to the horizontal centre of the scroll view (this object's parent) at once, without NGUI's spring.
	public void CenterOn(Transform target) { transform.position += new Vector3(transform.parent.position.x - target.position.x, 0f, 0f); }
}

public static class NGUITools {
	public static void MarkParentAsChanged(GameObject go) {}
	public static void AddWidgetCollider(GameObject go) {}
}
