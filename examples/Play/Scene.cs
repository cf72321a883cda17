// The host's part: creates the objects that the scene holds in Unity and wires their inspector fields and UI events.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Scene
{
    /// <summary>
    /// DropAll first clears the engine's static lists, so behaviours, invokes and coroutines of an
    /// earlier build get no more frames; AddComponent only registers behaviours, and none gets
    /// Start before the PlayFrame at the end, after every field below is wired.
    /// </summary>
    public static AlrerixOfficeManager Build(string strWatchDriveName)
    {
        Engine.DropAll();
        var office  = new GameObject("OfficeManager").AddComponent<AlrerixOfficeManager>();
        // Each chained assignment sets the parent's field and the local at once.
        var editor  = office.textEditManager = new GameObject("TextEditingManager").AddComponent<AlrerixTextEditingManager>();
        var spis    = editor.spisTresciManager = new GameObject("SpisTresciManager").AddComponent<AlrerixSpisTresciManager>();
        var browser = office.watchBrowser = new GameObject("WatchBrowser").AddComponent<AlrerixWatchBrowser>();

        editor.mainTextInputField    = CreateTextField("MainText");
        editor.previewTextInputField = CreateTextField("PreviewText");
        editor.renderTextInputField  = CreateTextField("RenderText");
        editor.backgroundColorImage  = new GameObject("Background").AddComponent<Image>();
        // Named so that PrintState shows which sprite the background holds.
        editor.backgroundBlackSprite = new Sprite { name = "black" };
        editor.backgroundWhiteSprite = new Sprite { name = "white" };
        editor.dropdownFont          = new GameObject("DropdownFont").AddComponent<Dropdown>();
        // Option indices follow this order: 0 is "12", 5 is "36".
        foreach (string strSize in new[] { "12", "14", "16", "18", "24", "36" })
        {
            editor.dropdownFont.options.Add(new Dropdown.OptionData(strSize));
        }
        editor.mainTextInputField.onValueChanged.AddListener(editor.OnMainTextEditChanged);
        editor.mainTextInputField.onSelect.AddListener(editor.OnTextMainSelected);
        // The lambda drops the selected text, as the spis handler takes none; each field's
        // onSelect thus reaches both the editor and the spis manager.
        editor.mainTextInputField.onSelect.AddListener(strText => spis.OnTextEditSelected());
        editor.previewTextInputField.onValueChanged.AddListener(editor.OnPreviewTextEditChanged);
        editor.previewTextInputField.onSelect.AddListener(editor.OnTextPreviewSelected);
        editor.previewTextInputField.onSelect.AddListener(strText => spis.OnTextEditSelected());

        spis.dravOfficeManager       = office;
        spis.spisItemScrollPrefab    = CreateRow<SpisScrollItem>("SpisItem");
        // The Name child is referenced from the prefab's own component, so Instantiate repoints
        // each clone's textSpisItemName at that clone's child.
        spis.spisItemScrollPrefab.textSpisItemName = CreateChild<TMP_Text>(spis.spisItemScrollPrefab, "Name");
        spis.scrollListParentContent = new GameObject("SpisContent");
        spis.spisAddDialog           = new GameObject("SpisAddDialog");
        spis.spidAddDialogInputField = CreateChild<InputField>(spis.spisAddDialog.transform, "SpisNameInput");
        // This listener is how a "type dialog" line reaches the spis manager.
        spis.spidAddDialogInputField.onValueChanged.AddListener(spis.OnSpisItemNameChanged);
        spis.spisMarkTexture         = new Texture2D(64, 64);

        browser.watchUploader           = new GameObject("WatchUploader").AddComponent<AlrerixWatchUploader>();
        // The command-line folder; IsWatchConnected looks for its DOC subfolder.
        browser.watchUploader.strWatchDriveName = strWatchDriveName;
        browser.watchFilesScrollView    = new GameObject("WatchFilesScrollView");
        browser.computerFilesBrowser    = new GameObject("ComputerFilesBrowser");
        browser.exploreWatchIconButton  = new GameObject("ExploreWatchIcon");
        browser.exploreWatchButtonImage = browser.exploreWatchIconButton.AddComponent<Image>();
        browser.dravOfficeManager       = office;
        browser.fileScrollPrefab        = CreateRow<FileInfoScrollItem>("FileItem");
        browser.fileScrollPrefab.textFileName     = CreateChild<TMP_Text>(browser.fileScrollPrefab, "Name");
        browser.fileScrollPrefab.textCreationDate = CreateChild<TMP_Text>(browser.fileScrollPrefab, "Date");
        browser.fileScrollPrefab.textSize         = CreateChild<TMP_Text>(browser.fileScrollPrefab, "Size");
        browser.scrollListParentContent = new GameObject("WatchFilesContent");
        // Under the scroll view, so hiding the watch list makes its rows inactive in the hierarchy
        // and the engine skips their frame calls; the spis content has no parent.
        browser.scrollListParentContent.transform.SetParent(browser.watchFilesScrollView.transform);

        // This first frame runs Start, then Update and OnGUI, on the behaviours built here, prefab
        // rows included, as all are active.
        Engine.PlayFrame();
        return office;
    }

    static TMP_InputField CreateTextField(string strName)
    {
        var field = new GameObject(strName).AddComponent<TMP_InputField>();
        field.image             = field.gameObject.AddComponent<Image>();
        // Needed before any text is assigned, since the TMP_InputField text setter writes through
        // to it.
        field.textComponent     = CreateChild<TMP_Text>(field.transform, "Text");
        field.verticalScrollbar = CreateChild<Scrollbar>(field.transform, "Scrollbar");
        return field;
    }

    static T CreateRow<T>(string strName) where T : Component, new()
    {
        var row = new GameObject(strName);
        ((RectTransform)row.transform).sizeDelta = new Vector2(400, 30);
        return row.AddComponent<T>();
    }

    static T CreateChild<T>(Component parent, string strName) where T : Component, new()
    {
        // Takes any Component, a Transform included, and hangs the new object under its transform.
        var child = new GameObject(strName);
        child.transform.SetParent(parent.transform);
        return child.AddComponent<T>();
    }
}
