using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A bar that shows short notices one after another (such as a villager who left the tribe), each
/// for showTime seconds. It stays up over open dialogs.
/// </summary>
public class ToastNaviBar : UIIcon
{
	public TextMeshEx messageLabel;
	public float showTime = 3f;

	private DatabaseManager dbManager;
	private Queue<string> messages = new Queue<string>();
	private float timer;

	protected override void Awake()
	{
		base.Awake();
		dbManager = DatabaseManager.getRuntime();
	}

	/// <summary>"{0} left the tribe": the villager's name goes into the locale text.</summary>
	public void addPeopleLeaveMessage(People people)
	{
		if (people == null) {
			return;
		}
		if (dbManager == null) {
			dbManager = DatabaseManager.getRuntime();
		}
		addMessage(dbManager.localeStringWithValue(people.nickname, "dialogs", "toast", "peopleLeave"));
	}

	public void addMessage(string message)
	{
		messages.Enqueue(message);
		if (isHiding()) {
			showNext();
		}
	}

	void showNext()
	{
		if (messages.Count == 0) {
			hide();
			return;
		}
		messageLabel.setText(messages.Dequeue());
		timer = showTime;
		show();
	}

	void Update()
	{
		if (isHiding()) {
			return;
		}
		timer -= Time.deltaTime;
		if (timer <= 0f) {
			showNext();
		}
	}

	public override void show()
	{
		base.show();
		if (messageLabel != null && messageLabel.renderer != null) {
			messageLabel.renderer.enabled = true;
		}
	}

	public override void hide()
	{
		if (messageLabel != null && messageLabel.renderer != null) {
			messageLabel.renderer.enabled = false;
		}
		base.hide();
	}
}
