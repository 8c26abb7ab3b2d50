/*
 * Category tab parts. The dialog sets categoryStamp to a setting id and matches taps to categories
 * by it.
 */
using UnityEngine;

public class TimeLimitedMissionTabDisplay : UIIcon
{
    public TextMeshEx title;
    public UIEventListener eventListener;
    public SpriteRenderer background;
    public UIIcon rewardNotification;
    public UIIcon completeNotification;

    [HideInInspector]
    public int categoryStamp;

}
