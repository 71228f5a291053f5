// Stand-in for NGUI's tweens (TweenPosition, TweenRotation, TweenAlpha): playing one sets its end value at once.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public void PlayForward() {
		enabled = true;
		Apply(true);
	}

	public void PlayReverse() {
		enabled = true;
		Apply(false);
	}

	protected abstract void Apply(bool toEnd);
}

public class TweenPosition : UITweener {
	public Vector3 from, to;

	protected override void Apply(bool toEnd) {
		transform.localPosition = toEnd ? to : from;
	}
}

public class TweenRotation : UITweener {
	public Vector3 from, to;

	protected override void Apply(bool toEnd) {
		transform.localEulerAngles = toEnd ? to : from;
	}
}

/// <summary>Sets the alpha of the widget on its object.</summary>
public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f;

	protected override void Apply(bool toEnd) {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = toEnd ? to : from;
	}
}
