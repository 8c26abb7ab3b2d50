/*
 * Adds a texture, a name string and an anchor choice to UIIcon, with no behavior of its own.
 */
using UnityEngine;

public class UI9sliceIcon : UIIcon {
    public Texture2D sprite;
    public string slicedFrontName;

    public enum AnchorList {
        TopLeft,
        Center
    }
    public UI9sliceIcon.AnchorList anchor;
}
