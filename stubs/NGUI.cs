// Stand-in for the NGUI widget library, which no registry serves: the widgets, tweens and UICamera
// members that the scripts call. Widgets hold their values; nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	public class AnchorPoint
	{
		public float relative;

		public void Set(float relative, float absolute) {
			this.relative = relative;
		}
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1;
}

public class UILabel : UIWidget
{
	public enum Effect { None, Outline }

	public string text = "";
	public Effect effectStyle;
	public Color effectColor = Color.black;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

/// <summary>
/// lastHit is what the pointer is over and onScreenResize is called on a resize, both by the host.
/// </summary>
public class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();
	public static OnScreenResize onScreenResize;
	public static RaycastHit lastHit;
}

/// <summary>
/// Moves a value to its target over the duration on the frame clock, at once for 0.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration;
	private float elapsed;

	protected abstract void Sample(float factor);

	private void Update() {
		elapsed += Time.deltaTime;
		Sample(Math.Min(1, elapsed / duration));
		if(elapsed >= duration) enabled = false;
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener, new() {
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.elapsed = 0;
		tween.enabled = duration > 0;
		return tween;
	}
}

public class TweenColor : UITweener
{
	private Color from, to;

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor tween = Begin<TweenColor>(go, duration);
		tween.from = go.GetComponent<UIWidget>().color;
		tween.to = color;
		if(duration <= 0) tween.Sample(1);
		return tween;
	}

	protected override void Sample(float factor) {
		GetComponent<UIWidget>().color = Color.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	private Vector3 from, to;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		if(duration <= 0) tween.Sample(1);
		return tween;
	}

	protected override void Sample(float factor) {
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}
