/// <summary>
/// Names used as message keys; each value equals its constant's name, so ShowTableMessage is
/// "ShowTableMessage".
/// </summary>
public class MessageDefine
{
	public const string ShowFinishRateMessage = "ShowFinishRateMessage";
	public const string ShowFinishInviteMessage = "ShowFinishInviteMessage";
	public const string ShowTableMessage = "ShowTableMessage";
	public const string ShowDailyWinCrownAniMessage = "ShowDailyWinCrownAniMessage";
	public const string Show7DayWinCrownAniMessage = "Show7DayWinCrownAniMessage";
	public const string ShowDailyWinMedalAniMessage = "ShowDailyWinMedalAniMessage";
	public const string SelfAdIconRefresh = "SelfAdIconRefresh";
}
