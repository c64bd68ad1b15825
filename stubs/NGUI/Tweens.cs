// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale): once enabled, linear from -> to over duration, unscaled time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float delay, duration = 1f;
	bool started;
	float time;
	public void ResetToBeginning() { started = false; Sample(0f); }
	public void PlayForward() { enabled = true; Update(); }
	// NGUI tweens ignore Time.timeScale; the Player steps 1/60 s of real time per frame.
	void Update() {
		if (started) time += 1f / 60f; else { started = true; time = -delay; }
		if (time < 0f) return;
		float f = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
		Sample(f);
		if (f >= 1f) enabled = false;
	}
	protected abstract void Sample(float f);
}

public class TweenPosition : UITweener {
	public Vector3 from, to;
	protected override void Sample(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Sample(float f) { transform.localScale = from * (1f - f) + to * f; }
}
