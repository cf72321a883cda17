/*
 * A row of the spis list: InitSpisInfo stores its number and key, shows the name and keeps the
 * office manager, which the click and remove handlers use to hand this row to the spis manager;
 * InitSpisInfo must run first.
 */
using UnityEngine;
using TMPro;

public class SpisScrollItem : MonoBehaviour
{
    public int      iSpisItemNr;
    public string   strSpisItemKey;
    public TMP_Text textSpisItemName;

    AlrerixOfficeManager dravOfficeManager;

    public void InitSpisInfo(string strSpisName, string _strSpisItemKey, int iSpisNr, AlrerixOfficeManager officeManager)
    {
        iSpisItemNr            = iSpisNr;
        strSpisItemKey         = _strSpisItemKey;
        dravOfficeManager      = officeManager;
        textSpisItemName.text  = strSpisName;
    }

    public void OnSpisItemClicked()
    {
        dravOfficeManager.textEditManager.spisTresciManager.OnSpisItemClicked(this);
    }

    public void OnSpisItemRemove()
    {
        dravOfficeManager.textEditManager.spisTresciManager.OnSpisItemRemove(this);
    }
}
