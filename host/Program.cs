using System;
using System.IO;
using System.Linq;

namespace Host
{
	/// <summary>
	/// The program's start: builds the game's first scene as the Unity player does, then takes the
	/// user's commands from standard input, one a line.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1 || !Session.Games.ContainsKey(args[0]))
			{
				Console.Error.WriteLine("usage: host <" + string.Join("|", Session.Games.Keys) + "> [--data DIR]");
				return 2;
			}

			int dataIndex = Array.IndexOf(args, "--data");
			string data = dataIndex >= 0 && dataIndex + 1 < args.Length
				? args[dataIndex + 1]
				: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "lanvara", args[0]);
			var session = new Session(args[0], data);
			Console.Write(Session.Show());
			string line;
			while (!session.IsQuit && (line = Console.ReadLine()) != null)
			{
				try
				{
					string output = session.Execute(line);
					if (output.Length > 0)
					{
						Console.WriteLine(output.TrimEnd());
					}
				}
				catch (ArgumentException e)
				{
					Console.WriteLine(e.Message);
				}
			}

			return 0;
		}
	}
}
