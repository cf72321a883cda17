/*
 * Keeps a scrollable list of named marks, each stored in the edited text as a "<mark=N></mark>"
 * tag. Adding runs in steps: StartAddingToSpis draws a cursor texture in OnGUI, OnTextEditSelected
 * reads the caret 0.2 s later and opens the naming dialog, and OnSpisItemSetNameFinished inserts
 * the tag and creates a list entry with the running number N. A click that does not reach the
 * editor ends adding through the timers in Update. Clicking an entry finds its tag in the main
 * field and selects it, and removing an entry strips its tag from the main text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AlrerixSpisTresciManager : MonoBehaviour
{
    /// <summary>
    /// Gives access to textEditManager, whose current, main and render fields are read and written
    /// here.
    /// </summary>
    public AlrerixOfficeManager dravOfficeManager;
    public SpisScrollItem spisItemScrollPrefab;
    public GameObject     scrollListParentContent;
    public GameObject     spisAddDialog;
    public InputField     spidAddDialogInputField;

    /// <summary>
    /// Number given to the next mark, written both into the tag and into the list entry so
    /// GetSpisCharacterIndex can match them; it is reset only in InitializeNewDocument, so removed
    /// numbers are not reused.
    /// </summary>
    int    iCurrentSpisItemNumber;
    /// <summary>
    /// Holds the last text typed in the dialog; it stays "none" when the dialog is confirmed
    /// without typing, and cancelling resets it.
    /// </summary>
    string strAddingSpisItemName = "none";

    float fWaitingForEditorClickTime;
    float fTimeFromAddingToSpis;

    bool bIsWaitingForEditorClick;

    public Texture2D spisMarkTexture;
    bool bIsAddingToSpis;

    /// <summary>
    /// String index of the caret captured in ReadCarretDelayed, used as the insertion point of the
    /// new tag.
    /// </summary>
    int iSpisCurrentInputTextPos;
    void Start()
    {
        spisAddDialog.active = false;
        DeleteAllChildren();
    }

    void DeleteAllChildren()
    {
        // DestroyImmediate lowers childCount at once; Destroy is deferred to the end of the frame,
        // so this loop would not end with it.
        while(scrollListParentContent.transform.childCount > 0)
        {
            UnityEngine.Object.DestroyImmediate(scrollListParentContent.transform.GetChild(0).gameObject);
        }
    }

    public void WholeTextCleared()
    {
        // Clears the entries only; the running number keeps counting.
        DeleteAllChildren();
    }
    void InitializeNewDocument()
    {
        iCurrentSpisItemNumber = 0;
        /////destroy all children from spis list!
        DeleteAllChildren();
    }

    // Update is called once per frame
    void Update()
    {
        if(bIsAddingToSpis)
        {
            // Time is counted from the start of adding so that only clicks more than 0.2 s later
            // count as placing clicks, not the click that started adding.
            fTimeFromAddingToSpis += Time.deltaTime;
        }
        if(bIsAddingToSpis && fTimeFromAddingToSpis > 0.2f && Input.GetMouseButtonDown(0))
        {
            // After a placing click the editor has 0.1 s to report selection through
            // OnTextEditSelected, which clears bIsAddingToSpis; otherwise this timer ends adding.
            bIsWaitingForEditorClick    = true;
            fWaitingForEditorClickTime  = 0.0f;
            Debug.LogError("Editor not clicked yet - waiting for editor to click!");
        }
        if(bIsWaitingForEditorClick)
        {
            fWaitingForEditorClickTime += Time.deltaTime;
            if(fWaitingForEditorClickTime > 0.1f)
            {
                Debug.LogError("Wait for editor click ended finished - ending adding");
                //end adding - too long
                bIsAddingToSpis          = false;
                bIsWaitingForEditorClick = false;
            }
            
        }
    }

    void OnGUI()
    {
        if(!bIsAddingToSpis)
        {
            return;
        }
        // Scales against a 1920-wide reference: at 960 px wide the factor is 0.5, so a 64 px
        // texture is drawn 64 * 0.5 * 0.5 = 16 px.
        float fScaleFactor = Screen.width / 1920.0f;
        Vector2 spisMarkTextureSize = new Vector2(spisMarkTexture.width,spisMarkTexture.height) * fScaleFactor * 0.5f;
        // GUI y grows downward while Input.mousePosition y grows upward, hence Screen.height minus
        // y; subtracting half the size centres the texture on the cursor.
        GUI.DrawTexture(new Rect(Input.mousePosition.x - spisMarkTextureSize.x * 0.5f, Screen.height - Input.mousePosition.y - spisMarkTextureSize.y * 0.5f,spisMarkTextureSize.x,spisMarkTextureSize.y),
            spisMarkTexture);

    }
    public void StartAddingToSpis()
    {
        // Resetting both timers and the waiting flag keeps an earlier attempt from ending this one
        // at once.
        bIsAddingToSpis          = true;
        fTimeFromAddingToSpis    = 0.0f;
        fWaitingForEditorClickTime = 0.0f;
        bIsWaitingForEditorClick = false;
    }

    public void OnTextEditSelected()
    {
        if(bIsAddingToSpis)
        {
            // The delay lets the input field update its caret before it is read; the flag is
            // cleared now so later selections do not start another read.
            Invoke("ReadCarretDelayed",0.2f);
            bIsAddingToSpis = false;
        }
    }
    void ReadCarretDelayed()
    {
        Debug.LogError("Trying adding to spis sentence! carret pos: " + dravOfficeManager.textEditManager.GetCurrentInputField().stringPosition);

        iSpisCurrentInputTextPos = dravOfficeManager.textEditManager.GetCurrentInputField().stringPosition;

        // The dialog field is emptied on each opening.
        spidAddDialogInputField.text = string.Empty;
        spisAddDialog.active = true;
    }
    public void OnSpisItemNameChanged(string _strNameSpisItem)
    {
        strAddingSpisItemName = _strNameSpisItem;
    }
    public void OnSpisItemSetNameFinished()
    {
        spisAddDialog.active = false;
        ////add to list

        int iIndexOpenMainProperties = dravOfficeManager.textEditManager.GetCurrentInputField().text.IndexOf(">",iSpisCurrentInputTextPos);
        // If the next '>' after the caret comes before the next '<', the caret is inside a tag and
        // the mark moves just past it: in "<b>Hi</b>" with caret 1, '>' is at 2 and '<' at 5, so
        // the mark goes at 3.
        int iIndexStartMainProperties = dravOfficeManager.textEditManager.GetCurrentInputField().text.IndexOf("<",iSpisCurrentInputTextPos);
        //if we're inside the editing options - we need to move the spis mark between after the options manipulation
        if(iIndexOpenMainProperties < iIndexStartMainProperties )
        {
            Debug.LogError("Adding Mark Between editing options");
            iSpisCurrentInputTextPos = iIndexOpenMainProperties + 1;
            
        }
        // For number 3 the key is "<mark=3></mark>"; the same string is kept in the entry so
        // OnSpisItemRemove can Replace it out of the text.
        string strNewSpisKey = "<mark=" + iCurrentSpisItemNumber.ToString() + "></mark>";
        AddSpisItemToList(strAddingSpisItemName,strNewSpisKey,iCurrentSpisItemNumber);
        dravOfficeManager.textEditManager.GetCurrentInputField().text = dravOfficeManager.textEditManager.GetCurrentInputField().text.Insert(iSpisCurrentInputTextPos,strNewSpisKey);

        // The render field is written only by the text editing manager's delayed refresh
        // coroutines, so the scan waits 0.5 s before reading it.
        Invoke("CalculateSpisPositions",0.5f);

        // Incremented after insertion, so this tag used the current number.
        iCurrentSpisItemNumber++;
    }

    public void AddingToSpisCanceled()
    {
        spisAddDialog.active = false;
        strAddingSpisItemName = "none";
    }

    public void CalculateSpisPositions()
    {
        /////////////SEARCH STRING FOR SPIS KEYWORD - IT'S IMPORtANT - RENDERING TEXT
        int iStringIndex = 0;
        // Logs each mark found in the render text. For "<mark=12>" at index 10, digits start at
        // 16, '>' is at 18, and the length 18 - 6 - 10 = 2 gives "12".
        while(true)
        {
            string strOpenTag = "<mark=";
            int iFoundSpisKeyword = dravOfficeManager.textEditManager.renderTextInputField.text.IndexOf(strOpenTag,iStringIndex);
            if(iFoundSpisKeyword == -1)
            {
                break;
            }

            // Moving the search start past the found tag keeps IndexOf from returning the same tag
            // forever.
            iStringIndex = iFoundSpisKeyword + strOpenTag.Length;

            int iIndexClosingTag = dravOfficeManager.textEditManager.renderTextInputField.text.IndexOf(">",iFoundSpisKeyword);
            string strSpisItemNr = dravOfficeManager.textEditManager.renderTextInputField.text.Substring(iFoundSpisKeyword + strOpenTag.Length , iIndexClosingTag - strOpenTag.Length - iFoundSpisKeyword);
            Debug.LogError("Found spis Index: " + strSpisItemNr + " char index:  " + iFoundSpisKeyword);
        }

        Debug.LogError("Spis look finished");
    }

    void OnSpisButtonItemClicked()
    {
    }

    int GetSpisItemsCount()
    {
        return scrollListParentContent.transform.childCount;
    }

    //which spis it is?
    int GetSpisCharacterIndex(int iSpisItemIndex,TMP_InputField _inputField)
    {
        // Returns the string index of the '<' of the tag numbered iSpisItemIndex in the given
        // field, or -1 when none matches.
        int iStringIndex = 0;
        while(true)
        {
            string strOpenTag = "<mark=";
            int iFoundSpisKeyword = _inputField.text.IndexOf(strOpenTag,iStringIndex);
            if(iFoundSpisKeyword == -1)
            {
                break;
            }

            iStringIndex = iFoundSpisKeyword + strOpenTag.Length;

            int iIndexClosingTag = _inputField.text.IndexOf(">",iFoundSpisKeyword);
            string strSpisItemNr = _inputField.text.Substring(iFoundSpisKeyword + strOpenTag.Length , iIndexClosingTag - strOpenTag.Length - iFoundSpisKeyword);
            if(int.Parse(strSpisItemNr) == iSpisItemIndex)
            {
                Debug.LogError("Spis look finished - element " + iSpisItemIndex + "  FOUND!");
                return iFoundSpisKeyword;
            }
            Debug.LogError("Found spis Index: " + strSpisItemNr + " char index:  " + iFoundSpisKeyword);
        }
        Debug.LogError("Spis look finished - element " + iSpisItemIndex + " not found");
        return -1;
    }
    SpisScrollItem AddSpisItemToList(string strSpisName,string strSpisItemKey, int iSpisNr)
    {

        var go         = Instantiate(spisItemScrollPrefab.gameObject,scrollListParentContent.transform);
        var spisObject = go.GetComponent<SpisScrollItem>();

        spisObject.InitSpisInfo(strSpisName,strSpisItemKey,iSpisNr,dravOfficeManager);

        RefreshScrollListContentSize();
        return spisObject;
    }

    void RefreshScrollListContentSize()
    {
        // Each entry takes the prefab height plus 3 units: a 40-high prefab and 5 entries give 43
        // * 5 = 215.
        float fItemHeight = spisItemScrollPrefab.GetComponent<RectTransform>().rect.height + 3.0f;
        //IN THE END - CHECK THE COUNT OF OBJECTS IN THE SCROLL LIST -> SET PROPER SIZE OF THE LIST
        Vector2 vListSize = scrollListParentContent.GetComponent<RectTransform>().sizeDelta;
        vListSize.y = fItemHeight * scrollListParentContent.transform.childCount;


        scrollListParentContent.GetComponent<RectTransform>().sizeDelta = vListSize;
    }
    public void OnSpisItemClicked(SpisScrollItem spisItem)
    {
        // The search always uses the main field, even when the preview is being edited.
        var inputField = dravOfficeManager.textEditManager.mainTextInputField;
        int spisItemCharacterIndex = GetSpisCharacterIndex(spisItem.iSpisItemNr,inputField) ;
        if(spisItemCharacterIndex < 0)
        {
            return;
        }
        TMP_CharacterInfo characterInfo = inputField.textComponent.textInfo.characterInfo[spisItemCharacterIndex];
        TMP_LineInfo lineInfo = inputField.textComponent.textInfo.lineInfo[characterInfo.lineNumber];
        // Rich text is off while the selection is set, so positions count the raw tag characters;
        // the selection spans the five characters "<mark".
        inputField.richText = false;
        inputField.selectionFocusPosition = spisItemCharacterIndex;
        inputField.selectionAnchorPosition = spisItemCharacterIndex + 5;
        inputField.Select();
        inputField.richText = true;
    }

    IEnumerator SelectPositionInMainAndPreview()
    {
        dravOfficeManager.textEditManager.mainTextInputField.stringPosition = 8900;
        dravOfficeManager.textEditManager.mainTextInputField.Select();
        yield return new WaitForSeconds(1);
        dravOfficeManager.textEditManager.previewTextInputField.stringPosition = 8900;
        dravOfficeManager.textEditManager.previewTextInputField.Select();
    }

    public void OnSpisItemRemove(SpisScrollItem spisScrollItem)
    {
        Debug.LogError("Removing Spis Item: " + spisScrollItem.name);
        // Replace removes every copy of the key from the main text; DestroyImmediate makes the new
        // child count correct for the resize below.
        dravOfficeManager.textEditManager.mainTextInputField.text = dravOfficeManager.textEditManager.mainTextInputField.text.Replace(spisScrollItem.strSpisItemKey,string.Empty);
        GameObject.DestroyImmediate(spisScrollItem.gameObject);

        RefreshScrollListContentSize();
    }
}
