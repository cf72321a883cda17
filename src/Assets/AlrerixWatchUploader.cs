using UnityEngine;
using System.IO;

//The watch is a USB drive with a DOC folder at its root
public class AlrerixWatchUploader : MonoBehaviour
{
    public string strWatchDriveName;

    public string GetWatchDriveName()
    {
        return strWatchDriveName;
    }

    public bool IsWatchConnected()
    {
        return Directory.Exists(Path.Combine(strWatchDriveName, "DOC"));
    }
}
