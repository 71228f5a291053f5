using UnityEngine;

/// <summary>
/// Yes/no box: yes or no closes it and answers the callback with true or false.
/// </summary>
public class UIQuitWindow : UIDialog
{
	public UILabel uiText;
	public UIButton uiYesBtn;
	public UIButton uiNoBtn;

	private Callback<bool> answerCallback;

	void Awake()
	{
		EventDelegate.Add(uiYesBtn.onClick, OnYesBtn);
		EventDelegate.Add(uiNoBtn.onClick, OnNoBtn);
	}

	public void Show(bool show, string text, Callback<bool> callback)
	{
		uiText.text = text;
		answerCallback = callback;
		Show(show, null);
	}

	void OnYesBtn()
	{
		Answer(true);
	}

	void OnNoBtn()
	{
		Answer(false);
	}

	void Answer(bool state)
	{
		OnClose();
		if (answerCallback != null)
		{
			answerCallback(state);
		}
	}
}
