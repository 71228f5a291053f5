using System;
using System.IO;
using UnityEngine;

/// <summary>
/// solitaire [--platform Android|LinuxPlayer] [--data FOLDER]: starts the game, prints the screen,
/// then reads one command a line (click PATH, tap CARD, drag CARD SLOT, press PATH, back,
/// wait SECONDS, pause, resume, rotate portrait|landscape, screen, quit) and prints the screen
/// after each.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		RuntimePlatform platform = RuntimePlatform.Android;
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".solitaire");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--platform")
			{
				platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
			}
			else if (args[i] == "--data")
			{
				data = args[i + 1];
			}
		}
		Directory.CreateDirectory(data);
		Host.Boot(platform, data);
		Console.WriteLine(Player.Screen());
		Console.Write(Host.Device());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				if (!Host.Execute(line))
				{
					Console.Write(Host.Device());
					return 0;
				}
			}
			catch (ArgumentException e)
			{
				Console.WriteLine(e.Message);
				continue;
			}
			Console.WriteLine(Player.Screen());
			Console.Write(Host.Device());
		}
		Player.Pause(true);
		Console.Write(Host.Device());
		return 0;
	}
}
