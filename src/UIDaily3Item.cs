/*
 * One day marker in the task list, instantiated from a prefab under a slot and switched between
 * done and undone visuals.
 */
using UnityEngine;

/// <summary>
/// 任务条
/// </summary>
public class UIDaily3Item : MonoBehaviour {

    public Animation ani;
    public GameObject uiUndoneGo;
    public GameObject uiDoneGo;
    public UILabel uiDayLabel;

    public static UIDaily3Item Create(Transform parent, int day)
    {
        GameObject obj = Instantiate(Resources.Load("Prefabs/UI_Daily3Item")) as GameObject;
        obj.transform.parent = parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        
        UIDaily3Item item = obj.GetComponent<UIDaily3Item>();
        item.uiDayLabel.text = day.ToString();
        return item;
    }

    public void SetState(bool done)
    {
        // The done and undone visuals are kept mutually exclusive.
        uiDoneGo.SetActive(done);
        uiUndoneGo.SetActive(!done);
    }

    /// <summary>
    /// Reaches the same state as SetState(true), and also rewinds the animation so it plays from
    /// the start on every call.
    /// </summary>
    public void PlayDoneAni()
    {
        uiDoneGo.SetActive(true);
        uiUndoneGo.SetActive(false);
        ani.Rewind();
        ani.Play();
    }
}
