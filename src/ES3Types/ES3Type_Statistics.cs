/*
 * Lets Easy Save 3 save and load the FreeCell Statistics type by reading and writing its fourteen
 * private fields by name. A matching array type is also defined. WriteObject stores each field
 * under its own name. ReadObject walks the names found in the saved data, so the stored order does
 * not matter. The parameterless ReadObject builds a new Statistics and fills it through the same
 * path.
 */
using UnityEngine;
using System;
using System.Linq;
using ES3Internal;

namespace ES3Types
{
	/// <summary>
	/// Each string is both a save key and a private field name looked up at run time, so it must
	/// match the class field and the names used in WriteObject and ReadObject.
	/// </summary>
	[ES3PropertiesAttribute(new string[] { "_totalWins", "_totalWinsWithoutIndo", "_totalLosses", "_highScore", "_totalScore", "_bestTime", "_totalTimePlayed", "_worstTime", "_leastMoves", "_totalMoves", "_mostMoves", "_streakCurrent", "_streakBest", "_wonLastGame" })]
	public class ES3Type_Statistics : ES3ObjectType
	{
		// Set by the constructor below, and null until this type has been constructed once.
		public static ES3Type Instance = null;

		public ES3Type_Statistics() : base(typeof(LanvaRa.FreeCell.Statistics)){ Instance = this; }

		
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (LanvaRa.FreeCell.Statistics)obj;
			
			writer.WritePrivateField("_totalWins", instance);
			writer.WritePrivateField("_totalWinsWithoutIndo", instance);
			writer.WritePrivateField("_totalLosses", instance);
			writer.WritePrivateField("_highScore", instance);
			writer.WritePrivateField("_totalScore", instance);
			writer.WritePrivateField("_bestTime", instance);
			writer.WritePrivateField("_totalTimePlayed", instance);
			writer.WritePrivateField("_worstTime", instance);
			writer.WritePrivateField("_leastMoves", instance);
			writer.WritePrivateField("_totalMoves", instance);
			writer.WritePrivateField("_mostMoves", instance);
			writer.WritePrivateField("_streakCurrent", instance);
			writer.WritePrivateField("_streakBest", instance);
			writer.WritePrivateField("_wonLastGame", instance);
			
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (LanvaRa.FreeCell.Statistics)obj;
			// Fields whose names are absent from the save keep whatever value the instance already
			// holds.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
						
					case "_totalWins":
						reader.SetPrivateField("_totalWins", reader.Read<System.Int32>(), instance);
						break;
					case "_totalWinsWithoutIndo":
						reader.SetPrivateField("_totalWinsWithoutIndo", reader.Read<System.Int32>(), instance);
						break;
					case "_totalLosses":
						reader.SetPrivateField("_totalLosses", reader.Read<System.Int32>(), instance);
						break;
					case "_highScore":
						reader.SetPrivateField("_highScore", reader.Read<System.Int32>(), instance);
						break;
					case "_totalScore":
						reader.SetPrivateField("_totalScore", reader.Read<System.Int32>(), instance);
						break;
					// The three time fields are read as Single, _wonLastGame as Boolean and all
					// the rest as Int32, and each read type has to match the field's declared
					// type.
					case "_bestTime":
						reader.SetPrivateField("_bestTime", reader.Read<System.Single>(), instance);
						break;
					case "_totalTimePlayed":
						reader.SetPrivateField("_totalTimePlayed", reader.Read<System.Single>(), instance);
						break;
					case "_worstTime":
						reader.SetPrivateField("_worstTime", reader.Read<System.Single>(), instance);
						break;
					case "_leastMoves":
						reader.SetPrivateField("_leastMoves", reader.Read<System.Int32>(), instance);
						break;
					case "_totalMoves":
						reader.SetPrivateField("_totalMoves", reader.Read<System.Int32>(), instance);
						break;
					case "_mostMoves":
						reader.SetPrivateField("_mostMoves", reader.Read<System.Int32>(), instance);
						break;
					case "_streakCurrent":
						reader.SetPrivateField("_streakCurrent", reader.Read<System.Int32>(), instance);
						break;
					case "_streakBest":
						reader.SetPrivateField("_streakBest", reader.Read<System.Int32>(), instance);
						break;
					case "_wonLastGame":
						reader.SetPrivateField("_wonLastGame", reader.Read<System.Boolean>(), instance);
						break;
					// Names with no case here are skipped so the remaining values still load.
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new LanvaRa.FreeCell.Statistics();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3Type_StatisticsArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// ES3Type_Statistics.Instance is read when this constructor runs, so that type must
		/// already be constructed or the element type passed here is null.
		/// </summary>
		public ES3Type_StatisticsArray() : base(typeof(LanvaRa.FreeCell.Statistics[]), ES3Type_Statistics.Instance)
		{
			Instance = this;
		}
	}
}
