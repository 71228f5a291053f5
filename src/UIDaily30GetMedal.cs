/*
 * Shows a medal popup in which only the medal at the given index is visible, then restarts its
 * animation; hiding only deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class UIDaily30GetMedal : MonoBehaviour
{
    public Animation ani;
    public List<GameObject> uiMedals;

    public void Show(bool show, int index)
    {
        if (show)
        {
            gameObject.SetActive(true);

            // An index outside the list leaves every medal hidden.
            for (int i = 0; i < uiMedals.Count; i++)
            {
                if (i == index)
                {
                    uiMedals[i].SetActive(true);
                }
                else
                {
                    uiMedals[i].SetActive(false);
                }
            }

            ani.Rewind();
            ani.Play();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
