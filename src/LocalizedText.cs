/*
 * A UI Text subclass that, when m_Localized is set, treats its text as a key. It replaces the text
 * with the localized string at Awake and puts the key back on destroy. m_key keeps the original
 * text so Localize and RevertKey can switch back and forth.
 */
using UnityEngine.UI;
using UnityEngine;

// This is a modification of original UI Text script, it has the ability to SetText in editor
[AddComponentMenu("UI/LocalizedText", 11)]
public class LocalizedText : Text
{
    public bool m_Localized = false;
    string m_key;
    bool m_isLocalized = false;

    public string Key{
        // Before Localize runs, m_key is empty, so the current text serves as the key.
        get { return string.IsNullOrEmpty(m_key) ? this.text : m_key; }
    }
    
    public bool IsLocalized{
        get { return m_isLocalized; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (m_Localized && !string.IsNullOrEmpty(this.text))
        {
            Localize();
        }
    }

    protected override void OnDestroy()
    {
        RevertKey();
    }

    [ExecuteInEditMode]
    public void Localize()
    {
        if (m_Localized)
        {
            // The key is captured only the first time, so later calls translate the original key
            // rather than text that is already translated.
            if (string.IsNullOrEmpty(m_key))
            {
                m_key = this.text;
            }
            this.text = LanguageManager.GetStringForKey(m_key);
            m_isLocalized = true;
        }
    }
    
    [ExecuteInEditMode]
    public void RevertKey()
    {
        if (m_Localized)
        {
            // Without a stored key the text is left unchanged.
            if (!string.IsNullOrEmpty(m_key))
            {
                this.text = m_key;
            }
            m_isLocalized = false;
        }
    }
    
    public void CopyValuesFromText( Text p_copyTextValue )
    {
        // Copies the text and the common font, layout and colour settings from another Text. A
        // null argument is ignored.
        if ( p_copyTextValue != null)
        {
            this.text = p_copyTextValue.text;
            
            alignment = p_copyTextValue.alignment;
            color = p_copyTextValue.color;
            material = p_copyTextValue.material;
            font = p_copyTextValue.font;
            fontSize = p_copyTextValue.fontSize;
            fontStyle = p_copyTextValue.fontStyle;
            resizeTextForBestFit = p_copyTextValue.resizeTextForBestFit;
            resizeTextMaxSize = p_copyTextValue.resizeTextMaxSize;
            resizeTextMinSize = p_copyTextValue.resizeTextMinSize;
            supportRichText = p_copyTextValue.supportRichText;
        }
    }
}
