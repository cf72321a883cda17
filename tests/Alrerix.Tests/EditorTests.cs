/*
 * Drives the editor through scripted actions and checks the text of the main, preview and render
 * fields, the formatting tags that buttons put in and take out, the background and font size, and
 * how documents on the watch drive open and save. Each test starts from a fresh scene on its own
 * temporary drive folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EditorTests : PlayTest
{
    [Fact]
    public void TypedTextComesBackPlainInAllFieldsAndEmptyingTheMainFieldEmptiesTheSpisList()
    {
        // Letters with diacritics are expected to come back as their plain ASCII letters in all
        // three fields, whichever field was typed into.
        Do("type main Zażółć gęśl jaźń");
        Assert.Equal("Zazolc gesl jazn", editor.mainTextInputField.text);
        Assert.Equal("Zazolc gesl jazn", editor.previewTextInputField.text);
        Assert.Equal("Zazolc gesl jazn", editor.renderTextInputField.text);

        Do("type preview Pióro");
        Assert.Equal("Pioro", editor.mainTextInputField.text);
        Assert.Equal("Pioro", editor.renderTextInputField.text);

        // One mark at caret 0 gives one spis row, so the next line can show that the row goes away
        // when the main field is emptied.
        AddMark(0, "Start");
        Assert.Equal(1, spis.scrollListParentContent.transform.childCount);
        Do("type main ");
        Assert.Equal(0, spis.scrollListParentContent.transform.childCount);
    }

    [Fact]
    public void FormattingWrapsTheEditedSelectionAndTheSameButtonTakesTheTagOff()
    {
        // Selection 0 to 3 wraps "Zaz" in bold tags.
        Do("type main Zazolc", "select main 0 3", "click BoldSelection");
        Assert.Equal("<b>Zaz</b>olc", editor.mainTextInputField.text);
        // In "<b>Zaz</b>olc", indices 3 to 6 cover "Zaz" inside the tags, so pressing bold on that
        // selection removes the tags instead of adding a second pair.
        Do("select main 3 6", "click BoldSelection");
        Assert.Equal("Zazolc", editor.mainTextInputField.text);

        // The endpoints are given in reverse order and still wrap "Zaz"; the underline button
        // writes a green color tag.
        Do("select main 3 0", "click UnderlineSelection");
        Assert.Equal("<color=\"green\">Zaz</color=\"green\">olc", editor.mainTextInputField.text);
        // No new selection is made here, yet a second press still takes the tag off.
        Do("click UnderlineSelection");
        Assert.Equal("Zazolc", editor.mainTextInputField.text);

        // Color goes on first and size second, so the size tag is the outer one; the edit in the
        // preview field also reaches the main field.
        Do("type preview Ala ma", "select preview 0 3", "click FontColor red", "click FontScale 40");
        Assert.Equal("<size=40><color=\"red\">Ala</color=\"red\"></size=40> ma", editor.previewTextInputField.text);
        Assert.Equal(editor.previewTextInputField.text, editor.mainTextInputField.text);
    }

    [Fact]
    public void BackgroundSwapsEachTimeAndFontSizeComesFromTheDropdown()
    {
        // The first press gives a sprite named white, a black render field and white preview text.
        Do("click ChangeBackgroundColor");
        Assert.Equal("white", editor.backgroundColorImage.sprite.name);
        Assert.Equal(Color.black, editor.renderTextInputField.image.color);
        Assert.Equal(Color.white, editor.previewTextInputField.textComponent.color);

        // The second press reverses the first, and dropdown index 4 gives font size 24 in all
        // three fields.
        Do("click ChangeBackgroundColor", "click FontSizeChanged 4");
        Assert.Equal("black", editor.backgroundColorImage.sprite.name);
        Assert.Equal(Color.white, editor.mainTextInputField.image.color);
        Assert.Equal(Color.black, editor.mainTextInputField.textComponent.color);
        Assert.Equal(24, editor.mainTextInputField.textComponent.fontSize);
        Assert.Equal(24, editor.previewTextInputField.textComponent.fontSize);
        Assert.Equal(24, editor.renderTextInputField.textComponent.fontSize);
    }

    [Fact]
    public void AWatchDocumentOpensFromItsRowAndSavesBackToItsFirstFile()
    {
        // A document is a folder under DOC holding a text file.
        string strFile = Path.Combine(strWatchDrive, "DOC", "Lista", "lista.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(strFile));
        File.WriteAllText(strFile, "Zakupy: <b>mąka</b>, śliwki");

        // Opening the first row loads that file's text into the main and render fields.
        Do("click OpenDirectoryExplorer", "row files 0 OnFileClicked");
        Assert.Equal("Zakupy: <b>mąka</b>, sliwki", editor.mainTextInputField.text);
        Assert.Equal("Zakupy: <b>mąka</b>, sliwki", editor.renderTextInputField.text);

        // Saving overwrites the opened file with exactly the main field's text.
        Do("type main Jajka", "click SaveFile");
        Assert.Equal("Jajka", File.ReadAllText(strFile));
    }

    [Fact]
    public void NothingOpenedSavesNothingAndAFolderWithNoFileOpensEmptyAndSavesUnderItsName()
    {
        string strFolder = Path.Combine(strWatchDrive, "DOC", "Notatki");
        Directory.CreateDirectory(strFolder);
        // With no document opened, saving writes no file into the folder.
        Do("type main Szkic", "click SaveFile");
        Assert.Empty(Directory.GetFiles(strFolder));

        // A folder with no file opens as empty text, and saving then creates a file named after
        // the folder, here Notatki.txt.
        Do("click OpenDirectoryExplorer", "row files 0 OnFileClicked");
        Assert.Equal("", editor.mainTextInputField.text);
        Do("type main Plan", "click SaveFile");
        Assert.Equal("Plan", File.ReadAllText(Path.Combine(strFolder, "Notatki.txt")));
    }
}
