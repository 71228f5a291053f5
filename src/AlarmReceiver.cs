/*
 * Schedules local notifications through NotificationUtil, turning hour delays into seconds.
 * SetNotifications reads a list of hour delays from AdSdk and schedules one notification for each
 * entry, using the entry's index as its id. Delays of 120 hours or more get a fixed message, and
 * shorter ones get one of four messages picked at random. SetNotification and CleanNotification
 * act on a single id, and NotificationMessage schedules under
 * GameControl.UnfinishedNotificationId.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlarmReceiver : Singleton<AlarmReceiver> {

	// Use this for initialization
	public void Init () {
		List<int> hoursList =  Singleton<AdSdk>.Instance.GetNotificationContent ();
	}

	public void SetNotification(int index, string content, int hours){
		// The content is passed as both text arguments, and the delay becomes seconds, so 3 hours
		// becomes 10800.
		NotificationUtil.Instance.NotificationMessage (index, content, Application.productName, content, hours * 60 * 60f);
	}

	public void CleanNotification(int index){
		NotificationUtil.Instance.CleanNotification (index);
	}

	public void SetNotifications() {
		List<int> hoursList =  Singleton<AdSdk>.Instance.GetNotificationContent ();
		Debug.Log ("SetNotifications timespan count: " + hoursList.Count);
		// Ids run from 0 to Count-1, so they can coincide with ids passed to SetNotification or
		// CleanNotification.
		for (int i = 0; i < hoursList.Count; i++) {
			if (hoursList [i] >= 120) {
				NotificationUtil.Instance.NotificationMessage (i, "There are new game mode unlocked, come to play it!", Application.productName, "There are new game mode unlocked, come to play it!", hoursList [i] * 60 * 60f);
			}
			else{
				// The integer overload excludes the upper bound, so the result is 0 to 3 and every
				// case is reachable.
				switch(Random.Range(0,4)){
				case 0:	
					NotificationUtil.Instance.NotificationMessage (i, "Long time no see, we miss you.", Application.productName, "Long time no see, we miss you.", hoursList [i] * 60 * 60f);
					break;
				case 1:	
					NotificationUtil.Instance.NotificationMessage (i, "Got tired? Now is the time to relax!", Application.productName, "Got tired? Now is the time to relax!", hoursList [i] * 60 * 60f);
					break;
				case 2:	
					NotificationUtil.Instance.NotificationMessage (i, "Boring day,let's kill the time!", Application.productName, "Boring day,let's kill the time!", hoursList [i] * 60 * 60f);
					break;
				case 3:	
					NotificationUtil.Instance.NotificationMessage (i, "You got a gift, come to check it out.", Application.productName, "You got a gift, come to check it out.", hoursList [i] * 60 * 60f);
					break;
				}
				Debug.Log ("NotificationMessage i: " + i + ", Application.productName: " + Application.productName + "timespan: " + hoursList [i] * 60 * 60f);
			}
		}
	}

	public void NotificationMessage(string title, string message, double sec) {
		// Id 999: the unfinished-game reminder that UIGameWin cleans once the game is won.
		NotificationUtil.Instance.NotificationMessage (GameControl.UnfinishedNotificationId, message, title, message, (float)sec);
	}

}
