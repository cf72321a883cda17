// Stands in for TextMeshPro so that the scripts run outside the engine: only the members they call,
// with a plain layout of one character for each string index.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Component
    {
        string strText = "";
        int iAnchor;
        int iFocus;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onSelect = new UnityEvent<string>();
        public Image image;
        public TMP_Text textComponent;
        public Scrollbar verticalScrollbar;
        public bool richText = true;

        // Setting the value it already has does nothing, as in Unity.
        public string text
        {
            get { return strText; }
            set
            {
                if (value != strText)
                {
                    strText = value;
                    textComponent.text = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        // Positions past the end of the text stand at its end.
        public int selectionStringAnchorPosition { get { return Math.Min(iAnchor, strText.Length); } set { iAnchor = value; } }
        public int selectionStringFocusPosition { get { return Math.Min(iFocus, strText.Length); } set { iFocus = value; } }
        public int selectionAnchorPosition { get { return selectionStringAnchorPosition; } set { iAnchor = value; } }
        public int selectionFocusPosition { get { return selectionStringFocusPosition; } set { iFocus = value; } }
        public int stringPosition { get { return selectionStringFocusPosition; } set { iAnchor = iFocus = value; } }

        public void Select()
        {
            onSelect.Invoke(strText);
        }
    }

    public class TMP_Text : Component
    {
        public string text = "";
        public Color color = Color.black;
        public float fontSize = 36;

        public TMP_TextInfo textInfo
        {
            get
            {
                // Lines break only at '\n', with no wrapping at the box width as TextMeshPro does,
                // and each lineInfo entry is empty; the info is rebuilt on every read.
                var info = new TMP_TextInfo { characterInfo = new TMP_CharacterInfo[text.Length] };
                int iLine = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    info.characterInfo[i].lineNumber = iLine;
                    if (text[i] == '\n')
                    {
                        iLine++;
                    }
                }
                info.lineInfo = new TMP_LineInfo[iLine + 1];
                return info;
            }
        }
    }

    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo;
        public TMP_LineInfo[] lineInfo;
    }

    public struct TMP_CharacterInfo
    {
        public int lineNumber;
    }

    public struct TMP_LineInfo
    {
    }
}
