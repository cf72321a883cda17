/*
 * A row of a file list: InitText stores the file's name and paths, fills the three labels and
 * keeps the office manager, through which a click opens the file in the text editor and a delete
 * passes the row to the watch browser. Both handlers need InitText to have run first.
 */
using UnityEngine;
using TMPro;

public class FileInfoScrollItem : MonoBehaviour
{
    public string strFileName;
    public string strFullFilePath;
    public string strFullDirPath;

    public TMP_Text textFileName;
    public TMP_Text textCreationDate;
    public TMP_Text textSize;

    AlrerixOfficeManager dravOfficeManager;

    public void InitText(string _strFileName, string _strFullFilePath, string _strFullDirPath, string strCreationDate, string strSize, AlrerixOfficeManager officeManager, bool bIsWatchFile)
    {
        strFileName           = _strFileName;
        strFullFilePath       = _strFullFilePath;
        strFullDirPath        = _strFullDirPath;
        dravOfficeManager     = officeManager;
        textFileName.text     = _strFileName;
        textCreationDate.text = strCreationDate;
        textSize.text         = strSize;
    }

    public void OnFileClicked()
    {
        dravOfficeManager.textEditManager.OpenFile(this);
    }

    public void OnFileDelete()
    {
        dravOfficeManager.watchBrowser.DeleteWatchFile(this);
    }
}
