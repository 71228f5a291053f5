/*
 * A highlight frame for a hint. SetSize and SetPosition place it, and PlayShiningAni turns an
 * alpha tween on or off and records when it started. Update hides the frame once it has been
 * shining for 8 or more by Utils.GetUnixTime, and Show always stops the shining.
 */
using UnityEngine;
using SolviVex;

public class UIHint : MonoBehaviour
{
    public TweenAlpha uiTweenAlpha;
    public UISprite uiHintSprite;

    public bool playAni;

    int shiningTime;

    public bool show { get; private set;}

    void Awake()
    {
        playAni = false;
        show = false;
    }

    void Update()
    {
        if (show && playAni)
        {
            if (Utils.GetUnixTime() - shiningTime >= 8)
            {
                Show(false);
            }
        }
    }

    public void SetSize(int width, int height)
    {
        // The sprite is 20 larger than the given size in each dimension, for example 100 by 140
        // becomes 120 by 160.
        uiHintSprite.width = width + 20;
        uiHintSprite.height = height + 20;
    }

    public void SetPosition(Vector3 pos)
    {
        transform.localPosition = pos;
    }

    public void Show(bool s)
    {
        gameObject.SetActive(s);
        show = s;
        PlayShiningAni(false);
    }

    public void PlayShiningAni(bool playAni)
    {
        this.playAni = playAni;
        uiTweenAlpha.enabled = playAni;

        if (playAni)
        {
            shiningTime = Utils.GetUnixTime();
        }
        else
        {
            shiningTime = 0;
        }
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }
}
