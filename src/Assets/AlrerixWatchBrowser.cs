/*
 * Lists the document folders under "DOC" on the watch drive in a scroll list and swaps between
 * that list and the computer file browser. Update shows the explore button only while the uploader
 * reports a connected watch, and opening the watch view rebuilds the list. Deleting an entry
 * removes its whole folder from disk.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class AlrerixWatchBrowser : MonoBehaviour
{
    public AlrerixWatchUploader watchUploader;
    public GameObject watchFilesScrollView;
    public GameObject computerFilesBrowser;
    public GameObject exploreWatchIconButton;

    public Image      exploreWatchButtonImage;
    bool bDirectoryExplorerOpened;

    public AlrerixOfficeManager dravOfficeManager;
    public FileInfoScrollItem    fileScrollPrefab;
    public GameObject            scrollListParentContent;

    // Start is called before the first frame update
    void Start()
    {
        // The button stays hidden until Update finds a connected watch.
        exploreWatchIconButton.active = false;
        HideWatchFiles();
    }

    // Update is called once per frame
    void Update()
    {
        if(!watchUploader.IsWatchConnected())
        { 
            // The state is written only when it differs from the connection state.
            if(exploreWatchIconButton.active == true)
            {
                exploreWatchIconButton.active = false;
            }
        }
        else
        {
            if(exploreWatchIconButton.active == false)
            {
                exploreWatchIconButton.active = true;
            }
        }
    }


    public void ShowWatchFiles()
    {
        watchFilesScrollView.gameObject.active = true;
        computerFilesBrowser.gameObject.active = false;
        exploreWatchButtonImage.color = Color.black;
        InitFilesFromDir(Path.Combine(watchUploader.GetWatchDriveName(), "DOC"));
    }
    public void HideWatchFiles()
    {
        watchFilesScrollView.gameObject.active = false;
        computerFilesBrowser.gameObject.active = true;
        exploreWatchButtonImage.color = Color.white;
    }

    public void OpenDirectoryExplorer()
    {
        // The flag records which view is shown; each call swaps it.
        bDirectoryExplorerOpened = !bDirectoryExplorerOpened;
        if(bDirectoryExplorerOpened)
        {
            ShowWatchFiles();
        }
        else
        {
            HideWatchFiles();
        }
    }


    void DeleteAllChildren()
    {
        while(scrollListParentContent.transform.childCount > 0)
        {
            // DestroyImmediate lowers childCount at once, so the loop ends.
            UnityEngine.Object.DestroyImmediate(scrollListParentContent.transform.GetChild(0).gameObject);
        }
    }
    string GetCreationDate(System.DateTime time)
    {
        return time.ToShortDateString() + " " + time.ToShortTimeString();
    }

    public void InitFilesFromDir(string strDirectoryPath)
    {
        DeleteAllChildren();

        DirectoryInfo dir = new DirectoryInfo(strDirectoryPath);
        DirectoryInfo[] Docdirs = dir.GetDirectories();
        for (int i = 0; i < Docdirs.Length; i++)
        {
            int iSize = 0;
            if(Docdirs[i].GetFiles().Length > 0)
            {
               // Size is the first file's bytes divided by 1000 and truncated: 2500 bytes gives
               // "2KB"; an empty folder gives "0KB".
               iSize = (int)(Docdirs[i].GetFiles()[0].Length/1000.0f);
            }
            // The second path, with a trailing "/", is the folder path that opening, saving and
            // deleting use.
            AddFileToList(Docdirs[i].Name, Docdirs[i].FullName,Docdirs[i].FullName + "/",GetCreationDate(Docdirs[i].CreationTime),iSize.ToString() + "KB");
        }
    }

    public FileInfoScrollItem[] GetCurrentFiles()
    {
       return scrollListParentContent.transform.GetComponentsInChildren<FileInfoScrollItem>();
    }
    void AddFileToList(string strFileName, string strFullFilePath, string strFullDirPath, string strCreationDate, string strSize)
    {
        var go       = Instantiate(fileScrollPrefab.gameObject,scrollListParentContent.transform);
        var fileInfo = go.GetComponent<FileInfoScrollItem>();
        fileInfo.InitText(strFileName,strFullFilePath,strFullDirPath,strCreationDate,strSize,dravOfficeManager,true);
        RefreshScrollSize();
    }

    internal void DeleteWatchFile(FileInfoScrollItem fileInfo)
    {
        // The folder and everything in it are deleted before the entry is removed.
        Directory.Delete(fileInfo.strFullDirPath,true);
        RemoveFileFromList(fileInfo);
    }

    public void RemoveFileFromList(FileInfoScrollItem fileInfo)
    {
        UnityEngine.Object.DestroyImmediate(fileInfo.gameObject);
        RefreshScrollSize();
    }

    void RefreshScrollSize()
    {
        // Each entry takes the prefab height plus 3 units.
        float fItemHeight = fileScrollPrefab.GetComponent<RectTransform>().rect.height + 3.0f;
        //IN THE END - CHECK THE COUNT OF OBJECTS IN THE SCROLL LIST -> SET PROPER SIZE OF THE LIST
        Vector2 vListSize = scrollListParentContent.GetComponent<RectTransform>().sizeDelta;
        vListSize.y = fItemHeight * scrollListParentContent.transform.childCount;


        scrollListParentContent.GetComponent<RectTransform>().sizeDelta = vListSize;
    }
}
