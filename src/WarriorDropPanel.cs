/*
 * Shows one equipment slot for a creature. When the slot is filled it shows the fighter's stamina
 * pips, element and rank icons, HP/DPS, name, description and idle avatar; when it is empty it
 * shows a drag hint. The owning dialog calls initialize once, then calls setPeopleID whenever the
 * slot's id changes. setPeopleID resolves the person and calls updateInfo, which either fills the
 * status widgets and spawns the avatar or clears them. Every frame, Update plays the avatar's idle
 * animation and compares people.stamina with lastStamina, so it animates stamina changes made
 * elsewhere. The tap handlers do nothing unless the dialog is in the Complete display type.
 */
using UnityEngine;

public class WarriorDropPanel : UIIcon
{
    DatabaseManager dbManager;
    WarriorSelectionDialog warriorSelectionDialog;

    [Header("---- Components -----------------------------------")]
    public UIButton refillStaminaBtn;
    public SpriteRenderer[] staminaRenderers;
    public UIIcon status;
    public SpriteRenderer elementIcon;
    public SpriteRenderer rankIcon;
    public UILabel hpLbl;
    public UILabel dpsLbl;
    public SpriteRenderer specialAvatarHint;
    public UILabel soldierNameLbl;
    public UIIcon infoBubble;
    public UILabel infoText;
    public UIButton detailBtn;
    public UILabel dragHint;
    public BoxCollider2D dropArea;
    public UIIcon glow;
    Transform avatar;
    SkeletonFixedAnimation sAnim;

    [Header("---- Resources ------------------------------------")]
    public Sprite[] staminaSprites;
    /// <summary>
    /// Indices into staminaSprites, so that array needs at least three entries: yellow, red and
    /// gray.
    /// </summary>
    const int STAMINA_YELLOW = 0;
    const int STAMINA_RED = 1;
    const int STAMINA_GRAY = 2;
    public Sprite[] elementSprites;
    public Sprite[] rankSprites;
    public Sprite specialAvatarHintSprite;
    public Sprite specialAvatarMatchedSprite;

    /// <summary>
    /// When current stamina is at or below this value, filled pips are painted red rather than
    /// yellow. With max 5 and current 1, pip 0 is red and pips 1 to 4 are gray.
    /// </summary>
    const int STAMINA_DANGER_LINE = 1;
    public People people;
    /// <summary>
    /// Stamina value already drawn. Update starts a pip tween whenever people.stamina differs from
    /// it.
    /// </summary>
    int lastStamina;
    bool isShowingInfo;

    public void initialize(WarriorSelectionDialog warriorSelectionDialog) {
        dbManager = DatabaseManager.getRuntime();
        this.warriorSelectionDialog = warriorSelectionDialog;

        detailBtn.transform.Find("Text").GetComponent<TextMeshEx>().setText(dbManager.localeString(
            "dialogs", "dinoInfo", "toggleDino"
        ));
        dragHint.GetComponent<TextMeshEx>().setText(dbManager.localeString(
            "dialogs", "produceResource", "dropHint"
        ));

        // 事件監聽
        UIEventListener eventListener = refillStaminaBtn.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += onPressRefillStaminaBtn;
        eventListener.OnPressEndDelegateList += onPressRefillStaminaBtn;
        eventListener = GetComponent<UIEventListener>();
        // Touch start on the panel itself opens the info bubble. Update closes it again on the
        // next release.
        eventListener.OnTouchStartDelegateList += onShowingInfo;
        eventListener = detailBtn.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += onDetailBtnPressed;
        eventListener.OnPressEndDelegateList += onDetailBtnPressed;
    }

    void Update() {
        if (isHiding()) {
            return;
        }

        // 處理淡出螢幕
        if (isShowingInfo) {
            // Any pointer release anywhere closes the bubble, so it stays visible only while the
            // finger that opened it is held down.
            if (Input.GetMouseButtonUp(0)) {
                infoBubble.hide();
                isShowingInfo = false;
            }
        }

        if (people != null) {
            // 待機動畫
            sAnim.Update(Time.deltaTime);

            // 行動力更新
            if (people.stamina != lastStamina) {
                // Tween length is 0.1 s per point of change, so going from 5 to 2 takes 0.3 s. The
                // tween values are truncated to int, so the pips step one at a time. lastStamina
                // is updated straight away, which makes the tween start once per change and not
                // once per frame.
                float moveDistance = 0.1f * Mathf.Abs(lastStamina - people.stamina);
                CocosAction.RunAction(gameObject, CCActionTween.Create(moveDistance, delegate (double value) {
                    if (people != null) {
                        updateStaminaRenderer((int)value, people.maxStamina);
                    }
                }, lastStamina, people.stamina));
                lastStamina = people.stamina;
            }
        }
    }

    public void setPeopleID(int id) {
        // An empty slot passes -1. No one matches it, so people becomes null and updateInfo shows
        // the drag hint.
        people = dbManager.tribeInfo.people.Find((x) => {
            return x.id == id;
        });
        if (people != null) {
            lastStamina = people.stamina;
        }
        updateInfo();
    }

    void updateInfo() {
        if (people != null) {
            updateStaminaRenderer(people.stamina, people.maxStamina);
            updateSoldierInfo();
            status.show();
            dragHint.hide();
        } else {
            specialAvatarHint.sprite = null;
            status.hide();
            dragHint.show();
        }
        updateAvatar();
    }

    void updateStaminaRenderer(int currentStamina, int maxStamina) {
        // The button state comes from the person's real stamina, not the tweened value, so it
        // already reflects the final value while the pips are still moving. This method reads
        // people, so it must only run while the slot is filled.
        refillStaminaBtn.enabled = people.stamina < people.maxStamina;

        // Each pip is blank past maxStamina, gray between current and max, and colored below
        // current. With max 3, current 2 and five renderers, the pips are colored, colored, gray,
        // blank, blank.
        for (int i = 0; i < staminaRenderers.Length; ++i) {
            if (i >= maxStamina) {
                staminaRenderers[i].sprite = null;
            } else if (i >= currentStamina) {
                staminaRenderers[i].sprite = staminaSprites[STAMINA_GRAY];
            } else {
                staminaRenderers[i].sprite = staminaSprites[
                    currentStamina <= STAMINA_DANGER_LINE ? STAMINA_RED : STAMINA_YELLOW
                ];
            }
        }
    }

    void updateSoldierInfo() {
        // The enum values are used directly as array indices, so each sprite array needs an entry
        // for every element and rank value.
        elementIcon.sprite = elementSprites[(int)people.element];
        rankIcon.sprite = rankSprites[(int)people.rank];

        hpLbl.textEx = "HP:" + people.hp.ToString();
        dpsLbl.textEx = "DPS:" + people.dps.ToString();
        if (people.hasSpecialAvatarAbility) {
            specialAvatarHint.sprite = people.isCompatibleWith(people.getDino().staticDataID)
                                       ? specialAvatarMatchedSprite : specialAvatarHintSprite;
        } else {
            specialAvatarHint.sprite = null;
        }
        soldierNameLbl.textEx = dbManager.localeString(
                                    "profession", people.profession.ToString(), "name"
                                );
        infoText.textEx = dbManager.localeString(
                                    "profession", people.profession.ToString(), "desc"
                                  ) + getSpecialAvatarHint();
    }

    /// <summary>
    /// Returns the extra description text for fighters with a special avatar ability, and an empty
    /// string for everyone else.
    /// </summary>
    string getSpecialAvatarHint() {
        if (!people.hasSpecialAvatarAbility) {
            return string.Empty;
        }

        // Markup prefix placed before the hint so it sits apart from the profession description it
        // is appended to.
        string rt = "<p><p>";
        rt += dbManager.localeString("dialogs", "dinoInfo", "specialSoldierHint");
        SpecialAvatarSetting setting = dbManager.specialAvatarSettings[people.avatar.getAvatarID()];
        // Compatibility here is judged against the dialog's creature. If compatible, every ability
        // description is listed, with the localized separator between entries but not after the
        // last: A, sep, B, sep, C. Otherwise a formatted notice names the creature the setting
        // belongs to.
        if (people.isCompatibleWith(warriorSelectionDialog.dinoInfo.staticDataID)) {
            for (int i = 0; i < setting.abilityIDs.Length; ++i) {
                rt += dbManager.localeString("abilities", setting.abilityIDs[i], "desc");
                if (i != setting.abilityIDs.Length - 1) {
                    rt += dbManager.localeString("dialogs", "symbol", "dayton");
                }
            }
        } else {
            rt += string.Format(dbManager.localeString(
                        "dialogs", "dinoInfo", "specialSoldierNoBonus"),
                    dbManager.localeString("dinos", setting.dinoStaticID, "name")
                );
        }
        return rt;
    }

    void updateAvatar() {
        // Any previous avatar is destroyed first, so the panel never holds more than one spawned
        // avatar.
        if (avatar != null) {
            Destroy(avatar.gameObject);
        }

        if (people != null) {
            // The prefab key is the profession's numeric value padded to three digits, so value 7
            // gives "007".
            Transform avatarPrefab = AssetBundleResources.getSoldierUIPrefab(((int)people.profession).ToString("000"));
            avatar = Instantiate(avatarPrefab);
            avatar.parent = transform;
            avatar.localPosition = new Vector3(0, 0, -0.3f);
            sAnim = avatar.Find("Soldier").GetComponent<SkeletonFixedAnimation>();
            sAnim.state.SetAnimation(0, "idle", true);
        }
    }

    public override void hide() {
        if (avatar != null) {
            Destroy(avatar.gameObject);
        }
        status.hide();
        dragHint.hide();
        glow.hide();
        isShowingInfo = false;
        infoBubble.hide();
        base.hide();
    }

    /***** Event handler *********************************************************************/
    public void onPressRefillStaminaBtn(GameObject go) {
        // Refilling and the detail view are only forwarded while the dialog is in the Complete
        // layout.
        if (warriorSelectionDialog.displayType == PeopleInfoDisplay.Type.Complete) {
            warriorSelectionDialog.onRefillStamina(people);
        }
    }

    public void onShowingInfo(GameObject go) {
        // The isShowingInfo check keeps a second touch from reopening a bubble that is already up.
        // Empty slots never show it.
        if (people != null && !isShowingInfo && warriorSelectionDialog.displayType == PeopleInfoDisplay.Type.Complete) {
            infoBubble.show();
            isShowingInfo = true;
        }
    }

    public void onDetailBtnPressed(GameObject go) {
        if (warriorSelectionDialog.displayType == PeopleInfoDisplay.Type.Complete) {
            warriorSelectionDialog.onDetailBtnPressed(people);
        }
    }
}
