/*
 * Lets the player pick a language from a list built once in Awake, with one item per known
 * localization. OnShow highlights the item for the current language, and SetSelect keeps at most
 * one item highlighted. OnConfirmBtn stores and applies the choice, then closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISelectLanguage : UIDialog
{
	public UIGrid uiTable;

	public UIScrollView uiScrollview;

	public GameObject uiSelectParentView;

	public GameObject uiSelectView;

	public UIButton uiConfirmBtn; //确定按钮

	public string currentLanguage;

	private UILanguageItem selectedItem;

	public List<UILanguageItem> itemList = new List<UILanguageItem> ();
	
	public int uiOrientation;

	// Use this for initialization
	void Awake () {
		EventDelegate.Add(uiConfirmBtn.onClick, OnConfirmBtn);
		Transform content = uiTable.transform;
		foreach (var countryName in Localization.knownLanguages) {
			// Each item receives the value uiOrientation holds when Awake runs.
			UILanguageItem item = UILanguageItem.Create (content, countryName, uiOrientation);
			UIEventListener.Get(item.gameObject).onClick = OnLanguageItemSelect;
			itemList.Add (item);
		}
		uiTable.repositionNow = true;
		uiScrollview.ResetPosition();
	}

	//override
	protected override void OnShow()
	{
		//保持位置
		uiSelectParentView.transform.localPosition = uiTable.transform.localPosition;
		
		foreach (var item in itemList) {
			// If no item matches the current language, the previous selection and currentLanguage
			// stay as they were.
			if(Localization.language == item.countryName)
			{
				SetSelect(item);	
				break;
			}
		}
	}

	void SetSelect(UILanguageItem item)
	{
		currentLanguage = item.countryName;
		// Clears the old highlight first so at most one item is marked.
		if (selectedItem != null) {
			selectedItem.SetSelected(false);	
		}

		selectedItem = item;
		selectedItem.SetSelected (true);
	}

	void OnLanguageItemSelect(GameObject go)
	{
		UILanguageItem item = go.GetComponent<UILanguageItem> ();
		SetSelect (item);
	}

	void OnConfirmBtn()
	{
        Debug.Log("GameSetting.Instance.language = " + Singleton<GameSetting>.Instance.language);
        Debug.Log("currentLanguage = " + currentLanguage);

		// The choice is applied only when no language is stored yet or the choice differs.
		// Localization then takes the stored value back from GameSetting. The dialog closes either
		// way.
		if (string.IsNullOrEmpty(Singleton<GameSetting>.Instance.language) || Singleton<GameSetting>.Instance.language != currentLanguage) {
			Singleton<GameSetting>.Instance.SetLanguage (currentLanguage);
			Localization.language = Singleton<GameSetting>.Instance.language;
		}
		OnClose ();
	}
}
