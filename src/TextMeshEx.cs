/*
 * Renders text on a TextMesh with one font size for characters that are one byte in UTF-8 and
 * another for characters that take more bytes, and can wrap lines at a world-space width. Update
 * rebuilds only when the text, a size, multiLine or width differs from the copies saved by the
 * last forceUpdate. sizedText splits the input into words with splitWord and addWord. It wraps
 * each run of same-kind characters in a size tag plus any open size or color tags. For wrapping,
 * it measures each word on one shared TextRuler TextMesh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Text;

/// <summary>
/// ExecuteInEditMode makes Start and Update run in the editor as well, so inspector edits re-render
/// the text without entering play mode.
/// </summary>
[RequireComponent (typeof (TextMesh))]
[ExecuteInEditMode]
public class TextMeshEx : MonoBehaviour {

    //表示制御
    //--------------------------------------------------------------------------
    protected static TextMesh textRuler = null;
    public TextMesh textMesh;
    /// <summary>
    /// The pre* fields hold the values the last forceUpdate rendered; Update compares against them
    /// so unchanged frames skip the rebuild.
    /// </summary>
    private string preText = string.Empty;
    public string text;
    /// <summary>
    /// Size written into the size tag around runs of one-byte characters; UTF8FontSize is used for
    /// runs of multi-byte characters.
    /// </summary>
    public int nonUTF8FontSize;
    public int UTF8FontSize;
    private int preFontSize;
    private int preUTF8FontSize;

    public bool multiLine;
    /// <summary>
    /// Wrap limit in world units, compared with widths measured on the ruler and drawn as the gizmo
    /// line.
    /// </summary>
    public float width = 1.0f;
    private bool preMultiLine;
    /// <summary>
    /// Starts at 2 while width defaults to 1, so with the default width the first Update sees a
    /// change and renders even if nothing else was edited.
    /// </summary>
    private float preWidth = 2;

    public Renderer renderer {
        get {
            return GetComponent<Renderer> ();
        }
    }

    /// <summary>
    /// Forwards to the TextMesh color; textMesh stays null until initialize runs unless it is
    /// assigned in the inspector.
    /// </summary>
    public Color color {
        get {
            return textMesh.color;
        }
        set {
            textMesh.color = value;
        }
    }




    //安全設定 インポートするタグのホワイトリスト化
    //--------------------------------------------------------------------------

    readonly string[] allowedTags = new string[] {
        "size",
        "color"
    };

    //--------------------------------------------------------------------------
    private void Start () {
        initialize ();
    }

    private void initialize () {
        textMesh = GetComponent<TextMesh> ();
        // Font size 0 makes the TextMesh use the font's default size, leaving the visible sizes to
        // the inline size tags; those tags are parsed only with richText on.
        textMesh.fontSize = 0;
        textMesh.richText = true;
    }


    /// <summary>
    /// Draws the wrap width as a green line from the left edge implied by the anchor: at the
    /// position for left anchors, half the width left of it for center anchors, and the full width
    /// left for right anchors.
    /// </summary>
    private void OnDrawGizmosSelected () {
        if (!multiLine) return;
        if (textMesh == null || !renderer.enabled) return;
        Vector3 left;
        if (textMesh.anchor == TextAnchor.LowerLeft
            || textMesh.anchor == TextAnchor.MiddleLeft
            || textMesh.anchor == TextAnchor.UpperLeft) {
            left = transform.position;
        } else if (textMesh.anchor == TextAnchor.LowerCenter
            || textMesh.anchor == TextAnchor.MiddleCenter
            || textMesh.anchor == TextAnchor.UpperCenter) {
            left = transform.position - width / 2 * Vector3.right;
        } else {
            left = transform.position - width * Vector3.right;
        }
        Debug.DrawLine (left, left + width * Vector3.right, Color.green);
    }

    private void Update () {
        if (text == preText && nonUTF8FontSize == preFontSize &&
            UTF8FontSize == preUTF8FontSize && multiLine == preMultiLine && width == preWidth
           ) {
            return;
        }
        forceUpdate ();
    }

    public void setText (string text) {
        this.text = text;
        forceUpdate ();
    }

    /// <summary>
    /// Initializes first because setText can be called before Start has run. It then records the
    /// current settings as rendered and replaces the TextMesh text.
    /// </summary>
    public void forceUpdate () {


        if (textMesh == null) {
            initialize ();
        }
        preText = text;

        preFontSize = nonUTF8FontSize;
        preUTF8FontSize = UTF8FontSize;

        preMultiLine = multiLine;
        preWidth = width;

        textMesh.text = sizedText (text);
    }

    /// <summary>
    /// Returns the world-space width of the renderer bounds, or 0 while textMesh is null;
    /// getTextHeight does the same for height.
    /// </summary>
    public float getTextWidth () {
        if (textMesh != null) {
            return textMesh.GetComponent<Renderer> ().bounds.size.x;
        }
        return 0.0f;
    }

    public float getTextHeight () {
        if (textMesh != null) {
            return textMesh.GetComponent<Renderer> ().bounds.size.y;
        }
        return 0.0f;
    }


    //--------------------------------------------------------------------------
    class Word {
        /// <summary>
        /// wideChar holds one multi-byte character, and asciiChar holds a run of one-byte
        /// characters or a bracketed word that is not whitelisted. newline is &lt;p&gt; or
        /// &lt;P&gt;, and tagStart and tagEnd are whitelisted tags.
        /// </summary>
        public enum WordType {
            wideChar,
            asciiChar,
            newline,
            tagStart,
            tagEnd
        }

        public string content;
        public WordType type;

        public Word (string content, WordType type) {
            this.content = content;
            this.type = type;
        }
    }

    private string sizedText (string input) {
        // Returns early on empty input because splitWord reads input[0].
        if (string.IsNullOrEmpty (input)) return string.Empty;

        var words = splitWord (input);

        //入力単語数0の場合
        int inputLength = words.FindIndex (x => {
            return x.type == Word.WordType.asciiChar ||
            x.type == Word.WordType.wideChar;
        });
        // FindIndex gives -1 when the words are only tags and <p> breaks, and such input renders
        // as nothing.
        if (inputLength < 0) return string.Empty;

        string result = string.Empty;
        // True while the size tag opened for an earlier word stays open because the next word is
        // of the same kind; that word then neither opens nor closes a size tag.
        bool pushedSizeTagBefore = false; //サイズを変更したかどうか
        float currentLength = 0.0f;

        {
            string resultPiece;
            float pieceLength;
            // Open whitelisted tags and their closers, kept in opening order; every run repeats
            // them just inside its size tag.
            var tagStart = new List<string> ();
            var tagEnd = new List<string> ();
            //入力単語を順にサイズタグで挟んでいく
            for (int i = 0; i < words.Count; ++i) {
                var inputWord = words[i];
                resultPiece = string.Empty;
                pieceLength = 0;

                //asciiはNon-UTF8サイズ
                if (inputWord.type == Word.WordType.asciiChar) {
                    if (!pushedSizeTagBefore) {
                        resultPiece += sizeString (nonUTF8FontSize);
                        resultPiece += getFormatTagStarts (tagStart);
                    }
                    resultPiece += inputWord.content;
                    // A run stays open only when the next word has the same type. Tag and newline
                    // words differ, so a run always closes before them and the tag lists change
                    // only between runs. Example with sizes 30 and 40: the words "Hi ", "日", "本"
                    // give <size=30>Hi </size><size=40>日本</size>.
                    pushedSizeTagBefore = (i != words.Count - 1 && words[i + 1].type == inputWord.type);
                    if (!pushedSizeTagBefore) {
                        resultPiece += getFormatTagEnds (tagEnd);
                        resultPiece += "</size>";
                    }
                    pieceLength = multiLine ? measure (inputWord) : 0;

                }

                //UTF-8の文字、記号はUTF-8サイズ
                else if (inputWord.type == Word.WordType.wideChar) {

                    if (!pushedSizeTagBefore) {
                        resultPiece += sizeString (UTF8FontSize);
                        resultPiece += getFormatTagStarts (tagStart);
                    }
                    resultPiece += inputWord.content;
                    pushedSizeTagBefore = (i != words.Count - 1 && words[i + 1].type == inputWord.type);
                    if (!pushedSizeTagBefore) {
                        resultPiece += getFormatTagEnds (tagEnd);
                        resultPiece += "</size>";
                    }
                    pieceLength = multiLine ? measure (inputWord) : 0;
                }

                else if (inputWord.type == Word.WordType.newline) {
                    resultPiece += "\n";
                    // A <p> word starts a new line, so the running width restarts at 0.
                    currentLength = 0;

                } else if (inputWord.type == Word.WordType.tagStart) {
                    pushFormatTag (tagStart, tagEnd, inputWord.content);
                } else if (inputWord.type == Word.WordType.tagEnd) {
                    popFormatTag (tagStart, tagEnd, inputWord.content);
                }
                //多行モードかつ横幅を超えた場合は改行
                if (multiLine && currentLength > 0 && currentLength + pieceLength >= width) {
                    // A break goes before the piece when adding it would reach width. The
                    // currentLength > 0 check keeps a word wider than width on its own line
                    // instead of breaking before it. Example with width 1: pieces 0.6 then 0.5
                    // give 1.1 >= 1, so the second word starts a new line with length 0.5.
                    result += "\n";
                    result += resultPiece;
                    currentLength = pieceLength;
                } else {
                    result += resultPiece;
                    currentLength += pieceLength;
                }
            }
        }
        return result;
    }

    private string getFormatTagStarts (List<string> tagStart) {
        string tagStarts = string.Empty;
        for (int i = 0; i < tagStart.Count; ++i) {
            tagStarts += tagStart[i];
        }
        return tagStarts;
    }

    /// <summary>
    /// Closers are appended last-opened first so they nest inside the openers:
    /// &lt;size=20&gt;&lt;color=red&gt; closes as &lt;/color&gt;&lt;/size&gt;.
    /// </summary>
    private string getFormatTagEnds (List<string> tagEnd) {
        string tagEnds = string.Empty;
        for (int i = tagEnd.Count - 1; i >= 0; --i) {
            tagEnds += tagEnd[i];
        }
        return tagEnds;
    }

    //タグの簡易開始
    private void pushFormatTag (List<string> tagStart, List<string> tagEnd, string tag) {
        // The tag name ends at the first '=' or '>'; an '=' that is missing or at index 0 becomes
        // int.MaxValue so '>' wins. Example: <color=red> has '=' at 6 and '>' at 10, so
        // Substring(1, 5) is color and the closer is </color>.
        int a = tag.IndexOf ("=");
        a = a > 0 ? a : int.MaxValue;
        int b = tag.IndexOf (">");
        string end = "</" + tag.Substring (1, (b > a ? a : b) - 1) + ">";
        tagStart.Add (tag);
        tagEnd.Add (end);
    }

    //タグの簡易終了
    private void popFormatTag (List<string> tagStart, List<string> tagEnd, string tag) {
        // Removes the innermost open tag with this closing text. A
        // closing tag with no open match is dropped.
        int result = tagEnd.FindLastIndex (x => {
            return x == tag;
        });
        if (result >= 0) {
            tagStart.RemoveAt (result);
            tagEnd.RemoveAt (result);
        }
    }

    private bool isWideChar (string input) {
        // A single char counts as wide when its UTF-8 encoding is not exactly one byte, which is
        // any char outside U+0000 to U+007F.
        return Encoding.UTF8.GetBytes (input).Length != 1;
    }

    private string sizeString (int size) {
        return "<size=" + size.ToString () + ">";
    }

    /// <summary>
    /// Requires non-empty input. Each wide char becomes its own word, while one-byte chars
    /// accumulate. A '&lt;' starts a new word, and ' ', '-' or '&gt;' end the word including that
    /// char. Example: "Hi 日本" splits into "Hi ", "日" and "本".
    /// </summary>
    private List<Word> splitWord (string input) {
        var resultWords = new List<Word> ();
        string word = input[0].ToString ();
        bool wasWideChar = isWideChar (input[0].ToString ());
        for (int i = 1; i < input.Length; ++i) {
            bool currentIsWideChar = isWideChar (input[i].ToString ());
            if (currentIsWideChar) {
                addWord (resultWords, word);
                word = input[i].ToString ();
                wasWideChar = true;
            } else {
                if (wasWideChar) {
                    addWord (resultWords, word);
                    word = input[i].ToString ();
                } else {
                    if (input[i] == '<') {
                        addWord (resultWords, word);
                        word = input[i].ToString ();
                    } else if (input[i] == ' ' || input[i] == '-' || input[i] == '>') {
                        word += input[i];
                        addWord (resultWords, word);
                        word = string.Empty;
                    } else {
                        word += input[i];
                    }
                }
                wasWideChar = false;
            }
        }

        addWord (resultWords, word);
        return resultWords;
    }

    private void addWord (List<Word> target, string w) {
        // Skips the empty pieces left when a word ends on ' ', '-' or '>' and the next char starts
        // a new word.
        if (string.IsNullOrEmpty (w)) return;
        // ワイド文字単体
        if (isWideChar (w[0].ToString ())) {
            target.Add (new Word (w, Word.WordType.wideChar));
        }
        // 改行
        else if (w == "<p>" || w == "<P>") {
            target.Add (new Word (w, Word.WordType.newline));
        }
        // タグの終了
        else if (w.Length > 2 && w.Substring (0, 2) == "</" && w[w.Length - 1] == '>') {
            // A bracketed word is a tag only if it contains size or color anywhere; otherwise it
            // is kept as an ascii word and sized like other text.
            if (isTag (w)) target.Add (new Word (w, Word.WordType.tagEnd));
            else target.Add (new Word (w, Word.WordType.asciiChar));
        }
        // タグの開始
        else if (w[0] == '<' && w[w.Length - 1] == '>') {
            if (isTag (w)) target.Add (new Word (w, Word.WordType.tagStart));
            else target.Add (new Word (w, Word.WordType.asciiChar));
        }
        // 通常文字列
        else {
            target.Add (new Word (w, Word.WordType.asciiChar));
        }
    }

    private bool isTag (string s) {
        for (int i = 0; i < allowedTags.Length; ++i) {
            if (s.Contains (allowedTags[i])) return true;
        }
        return false;
    }

    //--------------------------------------------------------------------------
    private float measure (Word input) {
        if (string.IsNullOrEmpty (input.content)) return 0;
        if (input.type != Word.WordType.asciiChar && input.type != Word.WordType.wideChar) return 0;

        //testRulerを探す
        if (textRuler == null) {
            // The ruler is static and shared by all instances. It is found once by the name
            // TextRuler, or else loaded from Resources UI/TextRuler, placed 100 units below the
            // origin and given that name so later lookups find it.
            if (GameObject.Find ("TextRuler") != null) {
                textRuler = GameObject.Find ("TextRuler").GetComponent<TextMesh> ();
            } else {
                textRuler = Instantiate (Resources.Load<Transform> ("UI/TextRuler"), Vector3.down * 100, Quaternion.identity).GetComponent<TextMesh> ();
                textRuler.name = "TextRuler";
            }
        }
        //サイズ計測
        if (input.type == Word.WordType.wideChar) {
            // The ruler gets the size this word is tagged with, so its bounds width is the word's
            // width in world units.
            textRuler.fontSize = UTF8FontSize;
        } else {
            textRuler.fontSize = nonUTF8FontSize;
        }
        textRuler.text = input.content;
        return textRuler.GetComponent<Renderer> ().bounds.size.x;
    }
}
