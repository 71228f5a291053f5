/*
 * Builds and fills one score row: Create instantiates the row prefab under a slot with unit scale
 * and zero local offset, SetNum writes the row number, and SetEmpty or SetData fill date, score
 * and best marker without touching that number, so numbering survives refreshes.
 */
using System;
using UnityEngine;

public class UIDaily2Item : MonoBehaviour
{
	public static UIDaily2Item Create(Transform parent)
	{
		GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI_Daily2Item")) as GameObject;
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		return go.GetComponent<UIDaily2Item>();
	}

	public void SetNum(int index)
	{
		this.uiIndex.text = index.ToString();
	}

	public void SetEmpty()
	{
		this.uiDate.text = "--";
		this.uiScore.text = "--";
		this.uiBestGo.SetActive(false);
	}

	public void SetData(string date, int score, bool best)
	{
		this.uiDate.text = date;
		this.uiScore.text = score.ToString();
		this.uiBestGo.SetActive(best);
	}

	public UILabel uiDate;

	public UILabel uiScore;

	public UILabel uiIndex;

	public GameObject uiBestGo;
}
