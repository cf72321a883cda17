/*
 * Checks the watch side against the temporary drive folder. The explore icon follows whether a DOC
 * folder exists, checked again after each wait. The explorer lists each folder under DOC with its
 * creation time and size, opening and closing on the same button. Deleting a row removes its
 * folder from disk.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WatchTests : PlayTest
{
    /// <summary>
    /// Tests create and remove this folder on the temporary drive.
    /// </summary>
    string strDoc { get { return Path.Combine(strWatchDrive, "DOC"); } }

    [Fact]
    public void TheExploreIconShowsWhileTheDriveHasADocFolder()
    {
        // The icon updates only after a wait, not as soon as the folder is created or deleted.
        Assert.False(office.watchBrowser.exploreWatchIconButton.active);
        Directory.CreateDirectory(strDoc);
        Do("wait 0.1");
        Assert.True(office.watchBrowser.exploreWatchIconButton.active);
        Directory.Delete(strDoc);
        Do("wait 0.1");
        Assert.False(office.watchBrowser.exploreWatchIconButton.active);
    }

    [Fact]
    public void TheExplorerListsEachDocumentFolderAndGoesBackWhenPressedAgain()
    {
        Directory.CreateDirectory(Path.Combine(strDoc, "Pusty"));
        Directory.CreateDirectory(Path.Combine(strDoc, "Lista"));
        // The 2500-byte file is expected to show as "2KB" on its folder's row.
        File.WriteAllText(Path.Combine(strDoc, "Lista", "lista.txt"), new string('a', 2500));
        DateTime creationTime = Directory.GetCreationTime(Path.Combine(strDoc, "Lista"));

        Do("click OpenDirectoryExplorer");
        Assert.True(office.watchBrowser.watchFilesScrollView.active);
        Assert.False(office.watchBrowser.computerFilesBrowser.active);
        // The button image is black while the explorer is open and white once it is closed.
        Assert.Equal(new Color(0, 0, 0, 1), office.watchBrowser.exploreWatchButtonImage.color);
        FileInfoScrollItem lista = office.watchBrowser.GetCurrentFiles().Single(row => row.strFileName == "Lista");
        // The date column is the folder's creation time in the short date format followed by the
        // short time format.
        Assert.Equal(creationTime.ToShortDateString() + " " + creationTime.ToShortTimeString(), lista.textCreationDate.text);
        Assert.Equal("2KB", lista.textSize.text);
        // Both folders are listed, including the empty one. The names are sorted here, so listing
        // order does not matter.
        Assert.Equal(new[] { "Lista", "Pusty" }, office.watchBrowser.GetCurrentFiles().Select(row => row.textFileName.text).OrderBy(strName => strName));

        Do("click OpenDirectoryExplorer");
        Assert.False(office.watchBrowser.watchFilesScrollView.active);
        Assert.True(office.watchBrowser.computerFilesBrowser.active);
        Assert.Equal(Color.white, office.watchBrowser.exploreWatchButtonImage.color);
    }

    [Fact]
    public void DeletingARowDeletesItsDocumentFromTheDrive()
    {
        Directory.CreateDirectory(Path.Combine(strDoc, "Lista"));
        File.WriteAllText(Path.Combine(strDoc, "Lista", "lista.txt"), "mleko");
        // Deleting the row removes the whole folder with its file, and the list ends up empty.
        Do("click OpenDirectoryExplorer", "row files 0 OnFileDelete");
        Assert.False(Directory.Exists(Path.Combine(strDoc, "Lista")));
        Assert.Empty(office.watchBrowser.GetCurrentFiles());
    }
}
