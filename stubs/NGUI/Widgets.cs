// Stand-in for NGUI's widgets (UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel): they keep what is set, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	[System.Serializable] public class AnchorPoint {
		public float relative;
		public int absolute;
		public void Set(float relative, float absolute) { this.relative = relative; this.absolute = Mathf.FloorToInt(absolute + 0.5f); }
	}
	public AnchorPoint leftAnchor = new AnchorPoint(), rightAnchor = new AnchorPoint(), bottomAnchor = new AnchorPoint(), topAnchor = new AnchorPoint();
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
				if (t.GetComponent<UIRect>() != null) return t.GetComponent<UIRect>();
			return null;
		}
	}
}

public class UIWidget : UIRect {
	public Color color = Color.white;
	public int width = 100, height = 100;
	public Vector2 localSize { get { return new Vector2(width, height); } }
	/// <summary>
	/// NGUI takes this from the widget's corners, so pivot and size shift it there; here it is
	/// always the transform's position.
	/// </summary>
	public Vector3 worldCenter { get { return transform.position; } }
	public virtual void MakePixelPerfect() {}
	public void MarkAsChanged() {}
}

public class UILabel : UIWidget { public string text = ""; }

public abstract class UIBasicSprite : UIWidget {
	public enum Flip { Nothing, Horizontally }
	public Flip flip;
	public float fillAmount = 1f;
	public bool invert;
}

public class UIAtlas : MonoBehaviour {}

public class UISprite : UIBasicSprite {
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIBasicSprite { public Texture mainTexture; }

public class UIPanel : UIRect { public void Refresh() {} }
