using System;
using System.IO;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the scene on a temporary folder that stands in for the watch's drive, and drives it with the start's actions.
public abstract class PlayTest : IDisposable
{
    /// <summary>
    /// Each test gets a fresh temporary folder, and Dispose deletes it with everything the test
    /// wrote.
    /// </summary>
    protected readonly string strWatchDrive = Directory.CreateTempSubdirectory().FullName;
    protected readonly AlrerixOfficeManager office;

    protected PlayTest()
    {
        office = Scene.Build(strWatchDrive);
    }

    protected AlrerixTextEditingManager editor { get { return office.textEditManager; } }
    protected AlrerixSpisTresciManager spis { get { return office.textEditManager.spisTresciManager; } }

    protected void Do(params string[] lines)
    {
        foreach (string strLine in lines)
        {
            // Program.Act must accept every line; a refused line fails the test with that line as
            // its message.
            Assert.True(Program.Act(office, strLine), strLine);
        }
    }

    protected void AddMark(int iCaret, string strName)
    {
        // The name dialog opens only after a delay, so the wait comes between placing the caret
        // and typing.
        Do("click StartAddingToSpis", "select main " + iCaret + " " + iCaret, "wait 0.2", "type dialog " + strName, "click OnSpisItemSetNameFinished");
    }

    public void Dispose()
    {
        Directory.Delete(strWatchDrive, true);
    }
}
