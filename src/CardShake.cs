/*
 * Relays the end of a shake or a flip to its callback, if one is set.
 */
using UnityEngine;

public class CardShake : MonoBehaviour 
{
	public Callback cb;
	public Callback flipCB;

	public void OnShakeStop()
	{
		if (cb != null) {
			cb();
		}
	}

	public void OnFlipStop()
	{
		if (flipCB != null) {
			flipCB();
		}
	}
}
