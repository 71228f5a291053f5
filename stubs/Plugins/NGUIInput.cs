// Stand-in for NGUI's event plumbing and controls: EventDelegate, UIEventListener, UIButtonColor, UIButton, UIToggle, UIProgressBar.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate {
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call) {
		mCallback = call;
	}

	public void Execute() {
		if (mCallback != null) mCallback();
	}

	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) {
			if (del != null) del.Execute();
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback) {
		if (list == null) return null;
		list.Clear();
		return Add(list, callback);
	}

	/// <summary>Adds the callback unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
		if (list == null) return null;
		foreach (EventDelegate del in list) {
			if (del != null && Equals(del.mCallback, callback)) return del;
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}
}

/// <summary>Forwards the touch messages of its object to plain delegates.</summary>
public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	void OnClick() {
		if (onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed) {
		if (onPress != null) onPress(gameObject, isPressed);
	}
}

public class UIButtonColor : MonoBehaviour {
	public enum State { Normal, Hover, Pressed, Disabled }

	public State state { get; private set; }

	public virtual void SetState(State state, bool instant) {
		this.state = state;
	}
}

/// <summary>Runs onClick when clicked while enabled.</summary>
public class UIButton : UIButtonColor {
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() {
		if (enabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>A check box: a click flips it; onChange runs whenever the value changes. Enabled toggles of
/// one group (not 0) are radio buttons: turning one on turns the others off, and value cannot turn one off.</summary>
public class UIToggle : MonoBehaviour {
	static readonly List<UIToggle> list = new List<UIToggle>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public int group;
	bool mValue;

	public bool value { get { return mValue; } set { if (group == 0 || value) Set(value); } }

	public void Set(bool state) {
		if (mValue == state) return;
		if (state && group != 0) {
			foreach (UIToggle other in list.ToArray()) {
				if (other != this && other.group == group) other.Set(false);
			}
		}
		mValue = state;
		EventDelegate.Execute(onChange);
	}

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	void OnClick() {
		if (enabled) value = !value;
	}
}

public class UIProgressBar : MonoBehaviour {
	float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
