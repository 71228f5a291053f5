/*
 * Shows or hides its object, and showing rewinds the animation before playing so it always starts
 * from its first frame.
 */
using UnityEngine;

public class UIDaily30GetCrown : MonoBehaviour
{
    public Animation ani;

    public void Show(bool show)
    {
        if(show)
        {
            gameObject.SetActive(true);
            ani.Rewind();
            ani.Play();
        }else
        {
            gameObject.SetActive(false);
        }
    }

}
