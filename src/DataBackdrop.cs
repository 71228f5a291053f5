/*
 * Collects background texture names from two sources: the asset names found under the Resources
 * folder "Textures/UI/BG", and the full paths of files in a "BG" folder under persistent data.
 * Awake creates that folder when it is missing. The query methods check a name against these
 * lists. sortedBackdrop and inviteBackdrop start empty, and lockBackdrop is not assigned here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;


public class DataBackdrop : Singleton<DataBackdrop>
{
	public List<string> lockBackdrop;
	public List<string> sortedBackdrop;
	public List<string> inviteBackdrop;
	public List<string> resourcesBackdrop;
	public List<string> dataPathBackdrop;


	void Awake()
	{
		dataPathBackdrop = new List<string>();
		sortedBackdrop = new List<string>();
		inviteBackdrop = new List<string>();
		resourcesBackdrop = new List<string>();

		// These are stored as asset names without paths, so IsInResource must be given a bare
		// name.
		UnityEngine.Object[] bgArray = Resources.LoadAll("Textures/UI/BG");

		foreach (var item in bgArray)
		{
			resourcesBackdrop.Add(item.name);
		}

		CreateBGDataPath();
		RefreshBGData();
	}

	public bool IsInResource(string textureName)
	{
		foreach(var item in resourcesBackdrop)
		{
			if(item == textureName)
			{
				return true;
			}
		}

		return false;
	}
		
	public int GetSortedCount()
	{
		return sortedBackdrop.Count;
	}

	public int IndexOfSortedList(string textureName)
	{
		// Returns -1 when the name is absent.
		return sortedBackdrop.FindIndex((string backdrop)=>{
			 return backdrop == textureName;
		});
	}

	public bool IsInInviteLockList(string textureName)
	{
		foreach (var item in inviteBackdrop)
		{
			if (item == textureName)
			{
				return true;
			}
		}

		return false;
	}

	public string GetBGDataPath()
	{
		return Application.persistentDataPath + "/BG";
	}

	public void CreateBGDataPath()
	{
		Debug.Log(Application.persistentDataPath);
		if (!Directory.Exists(Application.persistentDataPath + "/BG"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/BG");
		}
	}

	public void RefreshBGData()
	{
		// Clears and rescans the folder, so it must be called again after files are added or
		// removed there.
		dataPathBackdrop.Clear();
		if(Directory.Exists(GetBGDataPath()))
		{
			DirectoryInfo folder = new DirectoryInfo(GetBGDataPath());
			FileInfo[] files = folder.GetFiles();
			Debug.Log("RefreshBGData files length = " + files.Length);	
			foreach (var item in files)
			{
				dataPathBackdrop.Add(item.FullName);	
				Debug.Log(item.FullName);
			}
		}
	}
}
