// Stand-in for the device's notification service (the NotificationUtil plug-in): keeps the scheduled notifications.
using System;
using System.Collections.Generic;

public class NotificationUtil {
	public class Notification {
		public int id;
		public string ticker, title, text;
		public DateTime due;
	}

	internal static NotificationUtil instance;
	public static NotificationUtil Instance { get { return instance ?? (instance = new NotificationUtil()); } }

	/// <summary>The notifications waiting to be shown; one per id, as a new one with the same id replaces the old.</summary>
	public readonly List<Notification> scheduled = new List<Notification>();

	public void NotificationMessage(int id, string ticker, string title, string text, float seconds) {
		CleanNotification(id);
		scheduled.Add(new Notification { id = id, ticker = ticker, title = title, text = text, due = DateTime.Now.AddSeconds(seconds) });
	}

	public void CleanNotification(int id) {
		scheduled.RemoveAll(n => n.id == id);
	}
}
