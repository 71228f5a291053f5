/*
 * Shows the gift button once. This happens in the first LateUpdate where AdSdk reports that the
 * reward board may show and showMoreDialog is set, and a click opens AdSdk's ShowMore.
 */
using UnityEngine;

public class UIGiftIcon : MonoBehaviour
{
    public GameObject uiGiftGo;
    public UITexture uiGift;
    public UIButton uiGiftBtn;
    public bool showMoreDialog;

    private bool hasShow;

    void Awake()
    {
        uiGiftGo.SetActive(false);
    }

    void LateUpdate()
    {
        // hasShow is set only after showing, so with showMoreDialog false the check repeats every
        // frame and keeps the icon hidden.
        if(hasShow)
        {
            return;
        }

        if(!Singleton<AdSdk>.Instance.IsShowRewardBoard())
        {
            return;
        }

        UpdateGiftIcon();
    }

    void UpdateGiftIcon()
    {
        uiGiftGo.SetActive(false);
        if(showMoreDialog)
        {
            // Clearing first leaves exactly one ShowMore handler on the button.
            uiGiftBtn.onClick.Clear();
            EventDelegate.Add(uiGiftBtn.onClick, delegate { Singleton<AdSdk>.Instance.ShowMore(); });
            uiGiftGo.SetActive(true);
            hasShow = true;
        }
    }
}
