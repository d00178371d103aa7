/*
 * Sets the sibling TextMesh to text wrapped by Translations.wrapText at lineLength, optionally
 * upper-cased. It does this once at Start and again on each setKey call.
 */
using UnityEngine;

public class MultilineText : MonoBehaviour
{
    public enum HorizontalAlignment {LEFT, CENTER, RIGHT}
    public HorizontalAlignment horizontalAnchorPoint = MultilineText.HorizontalAlignment.CENTER;

    public string text;
    public float lineLength = 20.0f;
    public bool upperCase;

    TextMesh textMesh;

    void Start()
    {
        textMesh = GetComponent<TextMesh>();
        setKey(text);
    }

    /// <summary>
    /// textMesh is only fetched in Start, so this needs Start to have run first.
    /// </summary>
    public void setKey(string txt)
    {
        if(upperCase)
            txt = txt.ToUpper();
        
        textMesh.text = Translations.wrapText(txt, lineLength);
    }
}
