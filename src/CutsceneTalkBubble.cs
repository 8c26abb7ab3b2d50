/*
 * Dialog box for one screenplay line. setLine writes the localized speaker name, places the line
 * text right after it, fills in the player's name and loads an optional portrait icon. hide clears
 * the icon and the next button before the base hide.
 */
using UnityEngine;

public class CutsceneTalkBubble : UIIcon
{
    [Header("---- Components -----------------------------------")]
    public TextMeshEx           lineSpeaker;
    public TextMeshEx           lineText;
    public SpriteRenderer       lineIcon;
    public CutsceneNextButton   nxtBtn;

    [Header("---- Settings -------------------------------------")]
    public float lineWidth = 7.8f;

    private DatabaseManager dbManager;

    //---------------------------------

    public void initialize(CutscenePlayer cutscenePlayer = null)
    {
        dbManager = DatabaseManager.getRuntime();
        nxtBtn.initialize(cutscenePlayer);
    }

    //---------------------------------

    public void setLine(CutsceneLine line)
    {
        lineSpeaker.setText(dbManager.localeString("NPC", "name", "color", line.speaker));
        // The name is measured after its text is set. With lineWidth 7.8 and a 1.2-wide name, the
        // name sits at x -2.7, the text at -2.64, and the text width is 6.7.
        float speakerWidth     = lineSpeaker.GetComponent<Renderer>().bounds.size.x;
        lineSpeaker.transform.localPosition = new Vector3(-lineWidth * 0.5f + speakerWidth, 0.36f, -0.1f);
        lineText.transform.localPosition    = new Vector3(-lineWidth * 0.5f + speakerWidth + 0.06f, 0.36f, -0.1f);

        lineText.width = lineWidth + 0.16f - speakerWidth - 0.06f;
        // The "<userid>" placeholder is replaced by the current user's name.
        lineText.setText(line.text.Replace("<userid>", dbManager.userInfo.name));
        if (!string.IsNullOrEmpty(line.icon))
        {
            // An empty icon leaves the sprite untouched; hide() clears it, and the player hides
            // the bubble before each line.
            lineIcon.sprite = Resources.Load<Sprite>("PvE/CutsceneActors/Icons/" + line.icon);
        }
    }

    public override void hide()
    {
        lineIcon.sprite = null;

        nxtBtn.hide();
        base.hide();
    }
}
