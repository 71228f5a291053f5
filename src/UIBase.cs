/*
 * Base for panels shown by toggling their GameObject, with OnShow as a hook that runs only after
 * activation on Show(true).
 */
using UnityEngine;

public class UIBase : MonoBehaviour {
	public virtual bool IsShowing()
	{
		return gameObject.activeSelf;
	}

	protected virtual void OnShow()
	{

	}

	public virtual void Show(bool show = true)
	{
		if (show) {
			gameObject.SetActive(true);
			OnShow();
		} else {
			gameObject.SetActive(false);
		}
	}
}
