/*
 * Invite prompt that reports its outcome through the callback given to each Show. The prompt
 * closes before the answer is sent, so the callback sees it already hidden.
 */
using UnityEngine;

/// <summary>
/// The invite prompt: inviting sends the invitation and answers true; closing answers false.
/// </summary>
public class UITipInvite : UIDialog
{
	public UILabel uiMessage;
	public UIButton uiInviteBtn;
	public UIButton uiCloseBtn;

	private Callback<bool> inviteCallback;

	void Awake()
	{
		EventDelegate.Add(uiInviteBtn.onClick, OnInviteBtn);
		EventDelegate.Add(uiCloseBtn.onClick, OnCloseBtn);
	}

	public void Show(Callback<bool> callback)
	{
		uiMessage.text = UIConstantString.INVITE_FRIENDS_MESSAGE;
		inviteCallback = callback;
		Show(true, null);
	}

	/// <summary>
	/// The back key goes through the close button so the callback still receives false.
	/// </summary>
	public override void OnEscapeKeyDown()
	{
		OnCloseBtn();
	}

	void OnInviteBtn()
	{
		OnClose();
		GameControl.gameControl.SendInvitation();
		Answer(true);
	}

	void OnCloseBtn()
	{
		OnClose();
		Answer(false);
	}

	void Answer(bool state)
	{
		if (inviteCallback != null)
		{
			inviteCallback(state);
		}
	}
}
