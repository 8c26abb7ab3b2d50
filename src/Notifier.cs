using System.Collections.Generic;

/// <summary>
/// The device's local notifications (reminders shown while the game is closed). Headless there is no
/// notification centre, so the pending ones are only kept here.
/// </summary>
public class Notifier
{
	public readonly List<string> pending = new List<string>();

	public void clearAllNotifications()
	{
		pending.Clear();
	}
}
