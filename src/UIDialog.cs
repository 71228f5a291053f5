/*
 * Base for popup dialogs. Show stores a close callback, activates the dialog, runs the OnShow hook
 * and plays a sound. OnClose plays closeAniName, waits closeWait seconds, deactivates the object
 * and then calls the callback. Subclasses change these two fields to alter the exit.
 */
using UnityEngine;
using System.Collections;
/// <summary>
///
/// 
/// 基于dialog的弹出对话框
/// 
/// 
/// </summary>
public class UIDialog : UIBase
{
    //动画
    public Animation ani;

    //动画名称
    protected string closeAniName = "AM_BoxClose";

    /// <summary>
    /// Seconds waited after starting the close animation before deactivating; the wait is skipped
    /// when ani is null.
    /// </summary>
    protected float closeWait = 0.5f;

    //关闭回调
    public Callback closeCallback;

    //关闭动作
    public void OnClose()
    {
        // An inactive dialog is left as it is, with no sound and no close coroutine.
        if(!gameObject.activeSelf)
        {
            return;
        }
        Singleton<SoundManager>.Instance.PlaySound("main_menu_slide_out-wav");
        StartCoroutine(DoClose());
    }

    public void Close(bool show = true, bool notuse = false,Callback callback = null)
    {
        OnClose();
    }

    public void Show(bool show, Callback callback = null)
    {
        if (show)
        {
            closeCallback = callback;
            gameObject.SetActive(true);
            OnShow();
            Singleton<SoundManager>.Instance.PlaySound("main_menu_slide_in-wav");
        }
        else
        {
            OnClose();
        }
    }
    public virtual void OnEscapeKeyDown()
    {
        OnClose();
    }
    
    IEnumerator DoClose()
    {
        if(ani!=null)
        {
            ani.Play(closeAniName);
            yield return new WaitForSeconds(closeWait);
        }
        this.gameObject.SetActive(false);
        // The callback is not cleared here. The next Show(true) replaces it, with null when no
        // callback is passed.
        if(closeCallback!=null)
        {
            closeCallback();
        }
    }

    public bool IsShow()
    {
        return gameObject.activeSelf;
    }
}
