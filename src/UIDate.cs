/*
 * A single calendar day cell. Create instantiates the Date prefab under a parent, and Set fills in
 * the day number, the crown, platinum crown, selected, before and new-tip markers, and stores the
 * year, month and day. The crown methods switch the cell between showing the number and showing
 * one crown. Equal matches the stored date against a DateTime only while the cell's own object is
 * active.
 */
using UnityEngine;

public class UIDate : MonoBehaviour
{
    public bool clickable;
    public UILabel uiNumber;
    public GameObject uiIconCrown;
    public GameObject uiIconPlatinumCrown;
    public GameObject uiTodayIcon;
    public GameObject uiBefore;
    public GameObject uiNewTipGo;

    public int year;
    public int month;
    public int day;

    public Animation ani;

    public static UIDate Create(Transform parent, Vector3 position)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/Date")) as GameObject;
        // Assigning the parent keeps the world transform, so the local scale and position are set
        // afterwards to place the cell in the parent's space.
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = position;
        return go.GetComponent<UIDate>();
    }

    public override string ToString()
    {
        return "[UIDate] year = " + year + ", month = " + month + ", day = " + day;
    }

    public bool IsShowCrown()
    {
        return uiIconCrown.activeSelf;
    }

    public bool IsShowPlatinumCrown()
    {
        return uiIconPlatinumCrown.activeSelf;
    }

    public void Set(int year, int month, int day, bool isCrown, bool isPlatinumCrown, bool isSelected, bool isBefore)
    {
        // Set always shows the number and clears the new tip, so a reused cell loses whatever its
        // previous date left behind. Unlike ShowCrown, Set can turn on both crowns together.
        uiNumber.gameObject.SetActive(true);
        uiNumber.text = day.ToString();
        uiIconCrown.SetActive(isCrown);
        uiIconPlatinumCrown.SetActive(isPlatinumCrown);
        uiTodayIcon.SetActive(isSelected);
        uiBefore.SetActive(isBefore);
        uiNewTipGo.SetActive(false);

        this.day = day;
        this.year = year;
        this.month = month;
    }

    public void HideCrowns()
    {
        // Only the number and the crowns are reset; the selected, before and new-tip markers keep
        // their state.
        uiNumber.gameObject.SetActive(true);
        uiIconPlatinumCrown.SetActive(false);
        uiIconCrown.SetActive(false);
    }

    public void ShowCrown(bool isShow, bool playAni = false)
    {
        // Showing this crown hides the number and the platinum crown; hiding it leaves the platinum
        // crown as it is. With playAni, uiIconCrown is not toggled here; only the clip is played.
        uiNumber.gameObject.SetActive(!isShow);
        uiIconPlatinumCrown.SetActive(!isShow && uiIconPlatinumCrown.activeSelf);

        if (playAni)
        {
            ani.Play("AM_DataGetCrown");
        }
        else
        {
            uiIconCrown.SetActive(isShow);
        }
    }

    public void ShowPlatinumCrown(bool isShow, bool playAni = false)
    {
        // Mirrors ShowCrown: showing the platinum crown hides the number and the regular crown,
        // while hiding it keeps the regular crown as it was. With playAni only the second clip
        // runs.
        uiNumber.gameObject.SetActive(!isShow);
        uiIconCrown.SetActive(!isShow && uiIconCrown.activeSelf);

        if (playAni)
        {
            ani.Play("AM_DataGetCrown2");
        }
        else
        {
            uiIconPlatinumCrown.SetActive(isShow);
        }
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void SetClickable(bool clickable)
    {
        this.clickable = clickable;
    }

    public void SetSelected(bool selected)
    {
        uiTodayIcon.SetActive(selected);
    }

    public void ShowNewTip(bool show)
    {
        uiNewTipGo.SetActive(show);
    }

    public bool Equal(System.DateTime dt)
    {
        // A hidden cell never matches, even when its stored date is equal. Only year, month and
        // day are compared, so the time part of dt is ignored.
        if (!gameObject.activeSelf)
        {
            return false;
        }

        if (year != dt.Year || month != dt.Month || day != dt.Day)
        {
            return false;
        }

        return true;
    }
}
