/*
 * Holds three linked TMP input fields (main, preview and render) and wraps the selection of
 * whichever of main or preview was last selected in rich-text tags. Each edit of main or preview
 * restarts a coroutine that waits five end-of-frame steps, swaps the listed accented letters for
 * plain ones, copies the text to the other field and always to the render field, so a burst of
 * typing ends in one refresh. A document is a folder whose first file holds its text: OpenFile
 * loads it into main and SaveFile writes main back. A background toggle swaps colours, and a
 * dropdown sets the font size on all three fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using System.IO;
using TMPro;

public class AlrerixTextEditingManager : MonoBehaviour
{
    public AlrerixSpisTresciManager spisTresciManager;
    public TMP_InputField mainTextInputField;
    public TMP_InputField previewTextInputField;
    public TMP_InputField renderTextInputField;

    /// <summary>
    /// Set by the select callbacks and by OpenFile; decides which field AddTextEffect edits and
    /// which refresh copies text onward, and is handed out by GetCurrentInputField.
    /// </summary>
    TMP_InputField currentEditingTextInput;

    //edited - opened file
    FileInfoScrollItem  currentEditingfileInfo;

    //colors and options
    bool bIsCurrentBackgroundBlack;
    public Image   backgroundColorImage;
    public Sprite  backgroundBlackSprite;
    public Sprite  backgroundWhiteSprite;
    public Dropdown      dropdownFont;

    bool bIsMainTextEditing;

    // Start is called before the first frame update
    void Start()
    {
        // Starts on the main field with white fields and black text.
        currentEditingTextInput = mainTextInputField;
        SetBackgroundColor(false);
    }

    public TMP_InputField GetCurrentInputField()
    {
        return currentEditingTextInput;
    }
    // Update is called once per frame
    void Update()
    {
    }

    public void OpenFile(FileInfoScrollItem fileInfo)
    {
        currentEditingfileInfo = fileInfo;
        //document is a folder - its text is the first file in it
        FileInfo[] documentFiles = new DirectoryInfo(fileInfo.strFullDirPath).GetFiles();
        // Switching to main makes later effects apply to the loaded text.
        currentEditingTextInput = mainTextInputField;
        // An empty folder opens as empty text; otherwise the first entry GetFiles returns is read.
        mainTextInputField.text = documentFiles.Length > 0 ? File.ReadAllText(documentFiles[0].FullName) : string.Empty;
    }

    public void SaveFile()
    {
        // Nothing is saved before a file has been opened.
        if(currentEditingfileInfo == null)
        {
            return;
        }
        FileInfo[] documentFiles = new DirectoryInfo(currentEditingfileInfo.strFullDirPath).GetFiles();
        // A folder without files gets a new file named after the entry with ".txt".
        string strFilePath = documentFiles.Length > 0 ? documentFiles[0].FullName : Path.Combine(currentEditingfileInfo.strFullDirPath, currentEditingfileInfo.strFileName + ".txt");
        // Only the main field is written; preview edits reach it through RefreshPreviewText.
        File.WriteAllText(strFilePath, mainTextInputField.text);
    }

    public void BoldSelection()
    {
        string characterPart = "<color";
        string characterEnd = "</color";
        string sentenceStart     = characterPart + "=\"red\">";
        string sentenceEnd       = characterEnd + "=\"red\">";
        characterPart = "<b";
        characterEnd = "</b";
        sentenceStart     = characterPart + ">";
        sentenceEnd       = characterEnd + ">";
        // The call passes "<b", "</b", "<b>" and "</b>", so existing b tags in the selection are
        // stripped and the selection is wrapped in bold.
        AddTextEffect(characterPart,characterEnd,sentenceStart,sentenceEnd);
    }

    public void UnderlineSelection()
    {
        string characterPart = "<color";
        string characterEnd = "</color";
        string sentenceStart     = characterPart + "=\"green\">";
        string sentenceEnd       = characterEnd + "=\"green\">";
        // Wraps in "<color=\"green\">" and "</color=\"green\">" and strips any colour tags inside
        // the selection.
        AddTextEffect(characterPart,characterEnd,sentenceStart,sentenceEnd);
    }


    public void ChangeBackgroundColor()
    {
        bIsCurrentBackgroundBlack = !bIsCurrentBackgroundBlack;
        SetBackgroundColor(bIsCurrentBackgroundBlack);
    }

    void SetBackgroundColor(bool _bBlack)
    {
        // The background image takes the sprite of the opposite colour to the fields.
        if(_bBlack)
        {
           backgroundColorImage.sprite = backgroundWhiteSprite;
           previewTextInputField.image.color               = Color.black;
           renderTextInputField.image.color                = Color.black;
           mainTextInputField.image.color                  = Color.black;
           previewTextInputField.textComponent.color       = Color.white;
           renderTextInputField.textComponent.color        = Color.white;
           mainTextInputField.textComponent.color          = Color.white;
        }
        else
        {
           backgroundColorImage.sprite = backgroundBlackSprite;
           previewTextInputField.image.color               = Color.white;
           renderTextInputField.image.color                = Color.white;
           mainTextInputField.image.color                  = Color.white;
           previewTextInputField.textComponent.color       = Color.black;
           renderTextInputField.textComponent.color        = Color.black;
           mainTextInputField.textComponent.color          = Color.black;
        }
    }

    public void FontColor(string strColor)
    {
        string characterPart = "<color";
        string characterEnd = "</color";
        // For "red" this gives "<color=\"red\">" and "</color=\"red\">"; strColor is inserted as
        // given.
        string sentenceStart     = characterPart + "=\"" + strColor + "\">";
        string sentenceEnd       = characterEnd + "=\"" + strColor + "\">";

        AddTextEffect(characterPart,characterEnd,sentenceStart,sentenceEnd);
    }
    public void FontScale(string strSize)
    {
        string characterPart = "<size";
        string characterEnd = "</size";
        // For "20" this gives "<size=20>" and "</size=20>".
        string sentenceStart     = characterPart + "=" + strSize + ">";
        string sentenceEnd       = characterEnd + "=" + strSize + ">";
        AddTextEffect(characterPart,characterEnd,sentenceStart,sentenceEnd);
    }


    public void FontSizeChanged(int iFontSizeOption)
    {
        // The dropdown option text must parse as an integer; "24" sets 24 on all three fields.
        int iFontSize = int.Parse(dropdownFont.options[iFontSizeOption].text);

        previewTextInputField.textComponent.fontSize                        = iFontSize;
        mainTextInputField.textComponent.fontSize                           = iFontSize;
        renderTextInputField.textComponent.fontSize                         = iFontSize;
    }

    /// <summary>
    /// Cuts the selection out, strips every tag of this kind from it, wraps it again unless it
    /// already started with strAdded and ended with strEndAdded, puts it back and reselects it, so
    /// pressing the same effect twice removes it.
    /// </summary>
    void AddTextEffect(string strOpenPart, string strClosePart, string strAdded, string strEndAdded)
    {
        string mtext = currentEditingTextInput.text;
        int selectionStart = 0;
        int selectionEnd = 0;

        // Focus and anchor come in either order depending on drag direction; start and end are put
        // in order here.
        if(currentEditingTextInput.selectionStringFocusPosition < currentEditingTextInput.selectionStringAnchorPosition)
        {
            selectionStart = currentEditingTextInput.selectionStringFocusPosition;
            selectionEnd = currentEditingTextInput.selectionStringAnchorPosition;
        }
        else
        {
            selectionEnd = currentEditingTextInput.selectionStringFocusPosition;
            selectionStart = currentEditingTextInput.selectionStringAnchorPosition;
        }

        //Check this case: <color="red"><b>Text</><red>!!</color>
        //If cursor set on the opening tag we have to skip this opening tag from copied text and do it until we find any letter
        if(selectionStart > 0 && (currentEditingTextInput.text[selectionStart - 1] == '>'))
        {
            // If the selection begins right after a '>', the start moves back to that tag's '<':
            // in "<b>Hi" starting at 3, it becomes 0, so "<b>" is taken along.
            selectionStart = currentEditingTextInput.text.LastIndexOf('<',selectionStart);
        }
        //If cursor set on the closing tag we have to check for openning tag (for example bold tag)
        //If closing tag does NOT exist on the end we can close rest of bold tag (expand search)
        if((selectionEnd < currentEditingTextInput.text.Length-1) && (currentEditingTextInput.text[selectionEnd] == '<' ))
        {
            // If the selection ends on a '<', the end moves past the next '>': in "Hi</b>" ending
            // at 2, it becomes 6.
            selectionEnd = currentEditingTextInput.text.IndexOf('>',selectionEnd) + 1;
        }

        string selectedText = mtext.Substring(selectionStart, selectionEnd - selectionStart);


        mtext = mtext.Remove(selectionStart, selectionEnd - selectionStart);

        //what to do if we have comand the same as entered - for removing from text elements

        //////////////////////////////remove end of scentence for the same sentences
        int selectedEndOfSentenceIndex = selectedText.LastIndexOf(strEndAdded) + strEndAdded.Length;
        int selectedStartOfSentenceIndex = selectedText.IndexOf(strAdded);
        // For "<b>Hi</b>" the start index is 0 and the end index is 5 + 4 = 9, the full length, so
        // the effect is treated as already applied and only stripped.
        bool bTheSameEffect = selectedStartOfSentenceIndex == 0 && selectedEndOfSentenceIndex == selectedText.Length;

        int iOpeningTags = 0;
        // "<b" does not match "</b", so this loop removes opening tags only and the next loop
        // removes closing ones.
        while(selectedText.IndexOf(strOpenPart) != -1)
        {
            int iStartSearchIndex = selectedText.IndexOf(strOpenPart);
            int iEndSearchIndex = selectedText.IndexOf('>',iStartSearchIndex + 1) + 1;
            selectedText = selectedText.Remove(iStartSearchIndex, iEndSearchIndex - iStartSearchIndex);
            iOpeningTags++;
        }
        int iEndSentenceTags = 0;
        while(selectedText.IndexOf(strClosePart) != -1)
        {
            int iStartSearchIndex = selectedText.IndexOf(strClosePart);
            int iEndSearchIndex = selectedText.IndexOf('>',iStartSearchIndex + 1) + 1;
            selectedText = selectedText.Remove(iStartSearchIndex, iEndSearchIndex - iStartSearchIndex);
            iEndSentenceTags++;
        }
        // Unbalanced tags extend an outer effect: in "<b>aHi</b> x" with "Hi</b> x" selected, one
        // closing and no opening tag leave only "</b>" appended, giving "<b>aHi x</b>".
        if(iEndSentenceTags > iOpeningTags)
        {
            strAdded = string.Empty;
        }
        if(iOpeningTags > iEndSentenceTags)
        {
            strEndAdded = string.Empty;
        }
        if(!bTheSameEffect)
        {
            selectedText = strAdded + selectedText + strEndAdded;
        }
        mtext = mtext.Insert(selectionStart, selectedText);

        currentEditingTextInput.text = mtext;

        // Caret and string selection are both set to cover the reinserted piece.
        currentEditingTextInput.selectionAnchorPosition = selectionStart + selectedText.Length;
        currentEditingTextInput.selectionFocusPosition  = selectionStart;
        currentEditingTextInput.selectionStringFocusPosition    = selectionStart;
        currentEditingTextInput.selectionStringAnchorPosition   = selectionStart + selectedText.Length;
        //no recalcution with scroll bar
        currentEditingTextInput.verticalScrollbar.value -= 0.3f;
        // Select gives focus back to the field after the toolbar click.
        currentEditingTextInput.Select();
    }

    public void OnMainTextEditChanged(string strText)
    {
        // Stopping the pending refresh means only the last change of a burst is copied on.
        if(refreshTextCoroutine!=null)
        {
            StopCoroutine(refreshTextCoroutine);
        }
        refreshTextCoroutine = StartCoroutine(RefreshMainText());

        // Emptying the text also clears the mark list.
        if(strText == string.Empty)
        {
            spisTresciManager.WholeTextCleared();
        }
    }

    Coroutine refreshTextCoroutine;

    IEnumerator RefreshMainText()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        //not much is changing - is polish special character removed?
        if(currentEditingTextInput == mainTextInputField)
        {

            // The letter swap and the copy to preview run only while main is the field being
            // edited.
            string strFilteredText = mainTextInputField.text;
            strFilteredText = strFilteredText.Replace('ż','z');
            strFilteredText = strFilteredText.Replace('ź','z');
            strFilteredText = strFilteredText.Replace('ł','l');
            strFilteredText = strFilteredText.Replace('ó','o');
            strFilteredText = strFilteredText.Replace('ś','s');
            strFilteredText = strFilteredText.Replace('ć','c');
            strFilteredText = strFilteredText.Replace('ń','n');
            strFilteredText = strFilteredText.Replace('ę','e');
            mainTextInputField.text = strFilteredText;

            previewTextInputField.text = currentEditingTextInput.text;
        }
        // The render field gets the current text even when main is not current.
        renderTextInputField.text = currentEditingTextInput.text;
        // Null marks that no refresh is pending.
        refreshTextCoroutine = null;
    }

    ////////PREVIEW AREA
    Coroutine refreshPreviewTextCoroutine;
    public void OnPreviewTextEditChanged(string strText)
    {
        if(refreshPreviewTextCoroutine!=null)
        {
            StopCoroutine(refreshPreviewTextCoroutine);
        }
        refreshPreviewTextCoroutine = StartCoroutine(RefreshPreviewText());
    }
    IEnumerator RefreshPreviewText()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        //not much is changing - is polish special character removed?
        if(currentEditingTextInput == previewTextInputField)
        {

            // Mirrors RefreshMainText with preview as the source and main as the copy.
            string strFilteredText = previewTextInputField.text;
            strFilteredText = strFilteredText.Replace('ż','z');
            strFilteredText = strFilteredText.Replace('ź','z');
            strFilteredText = strFilteredText.Replace('ł','l');
            strFilteredText = strFilteredText.Replace('ó','o');
            strFilteredText = strFilteredText.Replace('ś','s');
            strFilteredText = strFilteredText.Replace('ć','c');
            strFilteredText = strFilteredText.Replace('ń','n');
            strFilteredText = strFilteredText.Replace('ę','e');
            previewTextInputField.text = strFilteredText;

            mainTextInputField.text = currentEditingTextInput.text;
        }
        renderTextInputField.text = currentEditingTextInput.text;
        refreshPreviewTextCoroutine = null;
    }


    /// <summary>
    /// The select callbacks choose the target of later effects; the deselect ones do nothing, so
    /// the last selected field stays current.
    /// </summary>
    public void OnTextMainSelected(string strText)
    {
        currentEditingTextInput = mainTextInputField;
    }
    public void OnTextMainDeSelected(string strText)
    {
    }
    public void OnTextPreviewSelected(string strText)
    {
        currentEditingTextInput = previewTextInputField;
    }    
    public void OnTextPreviewDeSelected(string strText)
    {
        
    }
}
