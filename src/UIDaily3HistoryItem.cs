/*
 * Builds and updates one row of the score history. Create instantiates the row prefab under a slot
 * and sets its number, date, score, icon and background, and SetData and ShowIcon change these
 * later.
 */
using UnityEngine;

public class UIDaily3HistoryItem : MonoBehaviour {

    public UILabel uiDate;
    public UILabel uiScore;
    public UILabel uiNo;
    public GameObject uiIconGo;
    public GameObject uiBGGo;

    public static UIDaily3HistoryItem Create(Transform parent,int no, string date, string score, bool showIcon, bool showBG)
    {
        GameObject obj = Instantiate(Resources.Load("Prefabs/UI_Daily3HistoryItem")) as GameObject;
        // Assigning parent keeps the world position, so scale and local position are reset
        // afterwards to put the row at the slot's origin at unit size.
        obj.transform.parent = parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;

        UIDaily3HistoryItem item = obj.GetComponent<UIDaily3HistoryItem>();
        item.uiNo.text = no.ToString();
        item.uiDate.text = date;
        item.uiScore.text = score;
        item.uiIconGo.SetActive(showIcon);
        item.uiBGGo.SetActive(showBG);
        return item;
    }

    public void SetData(string date, string score)
    {
        uiDate.text = date;
        uiScore.text = score;
    }

    public void ShowIcon(bool show)
    {
        uiIconGo.SetActive(show);
    }
}
