/*
 * Persists two flags under the key "GDPRConfirm", and both default to true. Awake loads the saved
 * object or creates the defaults, then writes it back at once, so the key always exists
 * afterwards. Each setter saves straight away.
 */
using UnityEngine;

public class GDPRConfirm
{
	public bool firstShow;
	public bool agree;

	public GDPRConfirm()
	{
		firstShow = true;
		agree = true;
	}
}

public class DataGDPRConfirm : Singleton<DataGDPRConfirm>
{
	private GDPRConfirm gdprConfirm;
	private const string GDPRConfirmName = "GDPRConfirm";

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		gdprConfirm = Singleton<GameSaveData>.Instance.Load<GDPRConfirm>(GDPRConfirmName);
		if (gdprConfirm == null)
		{
			gdprConfirm = new GDPRConfirm();
		}

		Save();
	}

	private void Save()
	{
		Singleton<GameSaveData>.Instance.Save<GDPRConfirm>(GDPRConfirmName, gdprConfirm);
	}

	public bool GetGDPRFirstShow()
	{
		return gdprConfirm.firstShow;
	}

	public void SetGDPRFirstShow(bool first)
	{
		gdprConfirm.firstShow = first;
		Save();
	}

	public bool GetGDPRAgreeState()
	{
		return gdprConfirm.agree;
	}

	public void SetGDPRAgreeState(bool agree)
	{
		gdprConfirm.agree = agree;
		Save();
	}
}
