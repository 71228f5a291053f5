/*
 * Drives a prompt that appears with a show animation and hides with a hide animation, then
 * deactivates a quarter second later. Show stores a callback. The confirm button calls it with
 * true and then starts the same timed close. SetLayout only moves the bottom anchor of a prompt
 * that is active, choosing the offset by screen orientation.
 */
using UnityEngine;
using System.Collections;

public class UIAutoComplete : MonoBehaviour {
	public UIButton uiConfirm;
	public Animation animation;
	public Callback<bool> callback;
	public UIWidget uiWidget;

	void Awake() 
	{
		EventDelegate.Set (uiConfirm.onClick, new EventDelegate.Callback (OnConfirmBtn));
	}

	void OnConfirmBtn()
	{
		if (callback != null) {
			callback (true);
		}

		StartCoroutine (Close ());
	}

	IEnumerator Close()
	{
		animation.Play ("AM_AutoComplete_hide");
		// The 0.25 second wait lets the hide animation play before the object is deactivated; a
		// Show(true) during this wait stops the coroutine before it deactivates anything.
		yield return new WaitForSeconds (0.25f);
		gameObject.SetActive (false);
	}

	public void Show(bool show, Callback<bool> cb)
	{
		// The callback is replaced on hide as well, so Show(false, null) also clears it.
		this.callback = cb;

		if (show) {
			// A Close still waiting from an earlier hide must not deactivate the prompt shown now.
			StopAllCoroutines ();
			gameObject.SetActive (show);
			animation.Play ("AM_AutoComplete_Show");
		} else {
			if (IsShowing ()) {
				StartCoroutine (Close ());
			}
		}
	}

	public bool IsShowing()
	{
		return gameObject.activeSelf;
	}

	public void SetLayout()
	{
		if (!IsShowing ()) {
			return;
		}

		int orientation = Orientation.ScreentOrientationToMyOrientation (Screen.orientation);

		// Landscape anchors the widget 500 above the bottom, portrait 650.
		if (orientation == Orientation.landscape) {
			uiWidget.bottomAnchor.absolute = 500;
		} else {
			uiWidget.bottomAnchor.absolute = 650;
		}
	}
}
