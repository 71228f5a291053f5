/// <summary>
/// Handedness as GameSetting.leftHanded stores it: 0 right hand, 1 left hand.
/// </summary>
public enum eLEFTED
{
	Right = 0,
	Left = 1
}
