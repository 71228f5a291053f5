using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the start's host in a fresh data folder, as the start does.
/// </summary>
public abstract class TestGame : IDisposable
{
	protected readonly string data = Path.Combine(Path.GetTempPath(), "solitaire-test-" + Guid.NewGuid().ToString("N"));

	protected void Boot(RuntimePlatform platform = RuntimePlatform.Android)
	{
		Host.Boot(platform, data);
	}

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Execute(command);
		}
	}

	protected static GameControl Game { get { return GameControl.gameControl; } }

	protected static string Cards(string slot)
	{
		List<string> names = Host.Slot(slot).cardStack.ConvertAll(c => c.flip ? c.name : "##");
		return string.Join(" ", names);
	}

	public void Dispose()
	{
		Player.Start(RuntimePlatform.LinuxPlayer, Host.FindAssets(), data);
		Directory.Delete(data, true);
	}
}
