/*
 * Polls Input.deviceOrientation every 0.15 seconds from Init until the object is destroyed, and
 * calls the callback when the orientation changes. Unknown, FaceUp and FaceDown are ignored, so a
 * device lying flat keeps its last orientation. While locked, the stored value is not updated, so
 * a turn made during the lock is reported at the first poll after unlocking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeviceEvent : MonoBehaviour
{
	public DeviceOrientation orientation { get; private set; }

	private bool lockChange = false;

	private Callback<DeviceOrientation> OnOrientationChange;

	private bool isAlive = true;

	private float CheckDelay = 0.15f;

	public void Init(Callback<DeviceOrientation> callback, bool lockChange)
	{
		SetCallback(callback);
		SetLocked(lockChange);
		orientation = Input.deviceOrientation;
		StartCoroutine(CheckForChange());
	}

	public void SetCallback(Callback<DeviceOrientation> callback)
	{
		OnOrientationChange = callback;
	}

	public void SetLocked(bool lockChange)
	{
		this.lockChange = lockChange;
	}

	IEnumerator CheckForChange()
	{
		while (isAlive)
		{
			if (lockChange == false)
			{
				switch(Input.deviceOrientation)
				{
					case DeviceOrientation.Unknown:
					case DeviceOrientation.FaceDown:
					case DeviceOrientation.FaceUp:
							break;

					default:
						if (orientation != Input.deviceOrientation)
						{
							orientation = Input.deviceOrientation;
							if (OnOrientationChange != null)
							{
								OnOrientationChange(orientation);
							}
						}
						break;
				}
			}

			yield return new WaitForSeconds(CheckDelay);
		}
	}

	private void OnDestroy()
	{
		isAlive = false;
	}
}
