using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;

namespace Game.Tests
{
	/// <summary>A run of the host program on a fresh data folder, as a user drives it.</summary>
	public sealed class HostRun : IDisposable
	{
		public readonly string Data = Path.Combine(Path.GetTempPath(), "lanvara-test-" + Guid.NewGuid().ToString("N"));

		public Session Session { get; private set; }

		public HostRun(string game)
		{
			Start(game);
		}

		public void Start(string game)
		{
			Session = new Session(game, Data);
			Do("wait 3");
		}

		public string Do(params string[] commands)
		{
			string output = string.Empty;
			foreach (string command in commands)
			{
				output = Session.Execute(command);
			}

			return output;
		}

		public string Screen => Session.Execute("show");

		/// <summary>The board's piles and their cards, face-down ones marked with #.</summary>
		public Dictionary<string, string[]> Board
		{
			get
			{
				return Screen.Split('\n').SkipWhile(l => l.Trim() != "[Board]").Skip(1)
					.Select(l => l.Trim()).Where(l => l.Contains(':') && !l.Contains(" at "))
					.ToDictionary(l => l.Substring(0, l.IndexOf(' ')), l => l.Substring(l.IndexOf(':') + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
		}

		/// <summary>Ends the run; an exception the game logged during it fails the test.</summary>
		public void Dispose()
		{
			string exceptions = string.Join("\n", UnityEngine.Debug.Exceptions);
			UnityEngine.Simulation.Reset(Path.GetTempPath());
			if (Directory.Exists(Data))
			{
				Directory.Delete(Data, true);
			}

			if (exceptions.Length > 0)
			{
				throw new InvalidOperationException("the game logged exceptions:\n" + exceptions);
			}
		}
	}
}
