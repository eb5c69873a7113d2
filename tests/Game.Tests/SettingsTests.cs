/*
 * Each test gets a fresh temporary data folder with the simulation reset onto it, and the folder
 * is deleted afterwards. The test checks that a setting saved with ES2 reads as off, is moved to
 * ES3 and removed from ES2, and reads the same afterwards.
 */
using System;
using System.IO;
using LanvaRa.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SettingsTests : IDisposable
	{
		private readonly string _data = Path.Combine(Path.GetTempPath(), "lanvara-test-" + Guid.NewGuid().ToString("N"));

		public SettingsTests()
		{
			Directory.CreateDirectory(_data);
			Simulation.Reset(_data);
		}

		public void Dispose()
		{
			Directory.Delete(_data, true);
		}

		[Fact]
		public void OldEasySave2SettingMovesToEasySave3OnFirstRead()
		{
			ES2.Save(false, "SoundOn");

			Assert.False(GameSettings.IsSoundOn);
			Assert.False(ES2.Exists("SoundOn", Constants.Settings.DefaultSettings));
			Assert.True(ES3.KeyExists("SoundOn"));
			Assert.False(GameSettings.IsSoundOn);
		}
	}
}
