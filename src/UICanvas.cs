/*
 * Draws lines, dots and text labels by instantiating prefabs as children and tracking them in
 * primitives, so clear can destroy all of them at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICanvas : UIComponent {
    public Transform linePrefeb, dotPrefab, textPrefab;

    private List<UIComponent> primitives = new List<UIComponent> ();

    public void addLine (Vector3 start, Vector3 end, float width, Color color) {

        UIIcon uiLine = Instantiate (linePrefeb).GetComponent<UIIcon> ();
        addChild (uiLine);
        primitives.Add (uiLine);

        // Example: start (0,0) and end (1,1) give scaleX = 1.414 * 50 ≈ 70.7 and rotateZ =
        // atan2(1, 1) in degrees = 45. The line sits at start, with width as its y scale.
        float scaleX = Vector3.Distance (start, end) * 50;
        float rotateZ = Mathf.Atan2 (end.y - start.y, end.x - start.x) / Mathf.PI * 180;

        uiLine.transform.localPosition = start;
        uiLine.transform.localScale = new Vector3 (scaleX, width, 1);
        uiLine.transform.localRotation = Quaternion.Euler (0, 0, rotateZ);
        uiLine.GetComponent<SpriteRenderer> ().color = color;
    }

    public void addDot (Vector3 pos, float size, Color color) {

        UIIcon uiDot = Instantiate (dotPrefab).GetComponent<UIIcon> ();
        addChild (uiDot);
        primitives.Add (uiDot);

        uiDot.transform.localPosition = pos;
        uiDot.transform.localScale = new Vector3 (size, size, 1);
        uiDot.GetComponent<SpriteRenderer> ().color = color;
    }

    public void addText (Vector3 pos, string str, int fontSize, Color color) {

        UILabel uiText = Instantiate (textPrefab).GetComponent<UILabel> ();
        addChild (uiText);
        primitives.Add (uiText);

        uiText.transform.localPosition = pos;
        uiText.text = str;
        uiText.fontSize = fontSize;
        uiText.color = color;
    }

    public void clear () {
        // removeChild destroys each primitive and drops it from children but not from primitives,
        // so primitives is cleared afterward.
        for (int i = primitives.Count - 1; i >= 0; --i) {
            removeChild (primitives[i]);
        }
        primitives.Clear ();
    }
}
