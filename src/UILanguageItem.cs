/*
 * A language list entry. Create instantiates the portrait or landscape prefab under a parent, sets
 * its language and leaves it unselected. SetLanguage stores the country key and shows the text
 * that UIConstantString returns for it. It then logs an option_language event with the current
 * GameSetting language, not the key just passed in.
 */
using UnityEngine;

public class UILanguageItem : MonoBehaviour
{
    public string countryName { get; private set; }
    public UILabel uiCountry;
    public GameObject uiSelectedGo;

    public static UILanguageItem Create(Transform parent, string country, int orientation)
    {
        var resourcePath = "Prefabs/UI_LanguageItem";
        // Landscape selects the horizontal prefab; any other value uses the default one.
        if (orientation == Orientation.landscape)
        {
            resourcePath = "Prefabs/UI_LanguageItem_Horizontal";
        }

        GameObject go = GameObject.Instantiate(Resources.Load(resourcePath)) as GameObject;
        // Local position and scale are reset after parenting, so the item sits at its parent's
        // origin with unit scale.
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        var item = go.GetComponent<UILanguageItem>();
        item.SetLanguage(country);
        item.SetSelected(false);

        return item;
    }

    public void SetSelected(bool select)
    {
        uiSelectedGo.SetActive(select);
    }

    public void SetLanguage(string country)
    {
        countryName = country;
        uiCountry.text = UIConstantString.GetCountyLanguage(country);

        Singleton<AdSdk>.Instance.UmengOnEvent("option_language", Singleton<GameSetting>.Instance.language);
    }
}
