/*
 * Holds the text editor and watch browser, through which rows reach both.
 */
using UnityEngine;

public class AlrerixOfficeManager : MonoBehaviour
{
    public AlrerixTextEditingManager textEditManager;
    public AlrerixWatchBrowser       watchBrowser;
}
