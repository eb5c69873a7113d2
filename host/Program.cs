using System;
using System.IO;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The program's start: does what the Unity player does for one game, then reads commands.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: host <pyramid|klondike|spider|freecell> [--data DIR]");
				return 2;
			}

			int dataIndex = Array.IndexOf(args, "--data");
			string data = dataIndex >= 0 && dataIndex + 1 < args.Length
				? args[dataIndex + 1]
				: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "lanvara", args[0]);
			Directory.CreateDirectory(data);
			Simulation.Reset(data);
			Console.Error.WriteLine($"{args[0]}: no scene yet");
			return 1;
		}
	}
}
