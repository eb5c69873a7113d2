/*
 * Saves and loads the Klondike WinLevelResults type through Easy Save 3. It writes the public
 * Time, Score and Moves members as ints and reads them back by name. An array type is built from
 * this type's Instance.
 */
using UnityEngine;
using System;
using System.Linq;
using ES3Internal;

namespace ES3Types
{
	[ES3PropertiesAttribute(new string[] { "Time", "Score", "Moves" })]
	public class ES3Type_WinLevelResults : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3Type_WinLevelResults() : base(typeof(LanvaRa.Klondike.WinLevelResults)){ Instance = this; }

		
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (LanvaRa.Klondike.WinLevelResults)obj;
			
			// Each value is written with an explicit ES3Type_int, so Time is stored as a whole
			// number, unlike the Single times in the statistics types.
			writer.WriteProperty("Time", instance.Time, ES3Type_int.Instance);
			writer.WriteProperty("Score", instance.Score, ES3Type_int.Instance);
			writer.WriteProperty("Moves", instance.Moves, ES3Type_int.Instance);
			
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (LanvaRa.Klondike.WinLevelResults)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
						
					case "Time":
						instance.Time = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "Score":
						instance.Score = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "Moves":
						instance.Moves = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					// Unknown names are skipped, and missing ones leave the new instance's values
					// in place.
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new LanvaRa.Klondike.WinLevelResults();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3Type_WinLevelResultsArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// ES3Type_WinLevelResults must be constructed before this, since its Instance is read
		/// here.
		/// </summary>
		public ES3Type_WinLevelResultsArray() : base(typeof(LanvaRa.Klondike.WinLevelResults[]), ES3Type_WinLevelResults.Instance)
		{
			Instance = this;
		}
	}
}
