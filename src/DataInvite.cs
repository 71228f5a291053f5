/*
 * Reads and clears GameSetting's inviteNotice to decide whether the invite lock shows.
 */
using UnityEngine;

public class DataInvite : Singleton<DataInvite> {
	public static int INVITE_NOTICE_OFF = 0;
	public static int INVITE_NOTICE_1 = 1;

	public bool NeedShowInviteLock() {
		// Any value other than INVITE_NOTICE_OFF counts as on, not only INVITE_NOTICE_1.
		return Singleton<GameSetting>.Instance.inviteNotice != INVITE_NOTICE_OFF;
	}

	public void DidInvite() {
		Singleton<GameSetting>.Instance.inviteNotice = INVITE_NOTICE_OFF;
		Singleton<GameSetting>.Instance.Save();
	}
}
