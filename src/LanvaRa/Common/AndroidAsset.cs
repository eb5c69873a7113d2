/*
 * Holds a serialized name, path and Android platform filled in by Unity serialization, with the
 * path and platform readable through get-only properties.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using System;

namespace LanvaRa.Common
{
	[Serializable]
	public class AndroidAsset
	{
		[SerializeField] string _name;
		[SerializeField] string _path;
		[SerializeField] AndroidPlatform _platform;

		public string Path
		{
			get
			{
				return _path;
			}
		}

		public AndroidPlatform Platform
		{
			get
			{
				return _platform;
			}
		}
	}
}
