/*
 * Checks how spis marks are added, cancelled, selected and removed. A mark dialog opens only after
 * a short wait that follows choosing a caret. A mark is written into the main text as an empty
 * mark tag carrying its number, and each mark gets a row in the scroll list.
 */
using Xunit;

public class SpisTests : PlayTest
{
    [Fact]
    public void AMarkGoesInAtTheCaretOrAfterTheTagItStandsInWithARowAndTheNextNumber()
    {
        // Caret 1 falls inside "<b>".
        Do("type main <b>Ala</b> ma kota", "click StartAddingToSpis", "select main 1 1");
        // The dialog stays hidden until the 0.2 second wait has passed.
        Assert.False(spis.spisAddDialog.active);
        Do("wait 0.2");
        Assert.True(spis.spisAddDialog.active);
        Do("type dialog Tytul", "click OnSpisItemSetNameFinished");
        Assert.False(spis.spisAddDialog.active);
        // Because caret 1 lies inside the bold tag, the mark goes in right after that tag.
        Assert.Equal("<b><mark=0></mark>Ala</b> ma kota", editor.mainTextInputField.text);

        // In the text with mark 0, index 30 falls between "k" and "ota", so the new mark, numbered
        // 1, splits the word there.
        AddMark(30, "Kot");
        Assert.Equal("<b><mark=0></mark>Ala</b> ma k<mark=1></mark>ota", editor.mainTextInputField.text);
        SpisScrollItem[] rows = spis.scrollListParentContent.transform.GetComponentsInChildren<SpisScrollItem>();
        // Each row holds its number, its name and the mark's tag text.
        Assert.Equal(new[] { "0 Tytul <mark=0></mark>", "1 Kot <mark=1></mark>" }, System.Array.ConvertAll(rows, row => row.iSpisItemNr + " " + row.textSpisItemName.text + " " + row.strSpisItemKey));
    }

    [Fact]
    public void CancelingAddsNothingAndAClickOnNothingEndsTheAdding()
    {
        // Cancelling closes the dialog and adds no mark.
        Do("type main Ala", "click StartAddingToSpis", "select main 1 1", "wait 0.2", "click AddingToSpisCanceled");
        Assert.False(spis.spisAddDialog.active);

        // A press on nothing ends the adding, so the later caret and waits open no dialog and
        // leave the text and list unchanged.
        Do("click StartAddingToSpis", "wait 0.2", "press", "wait 0.1", "select main 1 1", "wait 0.3");
        Assert.False(spis.spisAddDialog.active);
        Assert.Equal("Ala", editor.mainTextInputField.text);
        Assert.Equal(0, spis.scrollListParentContent.transform.childCount);
    }

    [Fact]
    public void ARowSelectsItsMarkAndDoesNothingOnceTheMarkIsGone()
    {
        Do("type main Ala ma kota");
        AddMark(4, "Ma");
        // The row for the mark at 4 sets focus 4 and anchor 9.
        Do("row spis 0 OnSpisItemClicked");
        Assert.Equal(4, editor.mainTextInputField.selectionFocusPosition);
        Assert.Equal(9, editor.mainTextInputField.selectionAnchorPosition);

        // Once the text no longer holds the mark, clicking its row leaves the caret where it was.
        Do("type main Inny tekst", "select main 2 2", "row spis 0 OnSpisItemClicked");
        Assert.Equal(2, editor.mainTextInputField.selectionFocusPosition);
        Assert.Equal(2, editor.mainTextInputField.selectionAnchorPosition);
    }

    [Fact]
    public void RemovingARowTakesItsMarkOutOfTheText()
    {
        // The mark at 0 adds 15 characters, so caret 19 falls just before "ma".
        Do("type main Ala ma kota");
        AddMark(0, "Ala");
        AddMark(19, "Ma");
        Do("row spis 0 OnSpisItemRemove");
        // Only mark 0's tags are removed. The remaining row keeps number 1 and is not renumbered.
        Assert.Equal("Ala <mark=1></mark>ma kota", editor.mainTextInputField.text);
        Assert.Equal(1, spis.scrollListParentContent.transform.GetChild(0).GetComponent<SpisScrollItem>().iSpisItemNr);
        Assert.Equal(1, spis.scrollListParentContent.transform.childCount);
    }
}
