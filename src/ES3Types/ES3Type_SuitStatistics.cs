/*
 * Does the same job as the FreeCell Statistics type above, but for the Spider SuitStatistics type:
 * it writes the same fourteen private fields by name and reads them back by name. ReadObject sets
 * only the fields named in the save and skips any other names. The parameterless overload creates
 * a fresh SuitStatistics and reuses the filling overload. The array type borrows this type's
 * Instance as its element handler.
 */
using UnityEngine;
using System;
using System.Linq;
using ES3Internal;

namespace ES3Types
{
	/// <summary>
	/// These keys double as reflected private field names, so renaming a field in SuitStatistics
	/// requires renaming it here and in both methods.
	/// </summary>
	[ES3PropertiesAttribute(new string[] { "_totalWins", "_totalWinsWithoutIndo", "_totalLosses", "_highScore", "_totalScore", "_bestTime", "_totalTimePlayed", "_worstTime", "_leastMoves", "_totalMoves", "_mostMoves", "_streakCurrent", "_streakBest", "_wonLastGame" })]
	public class ES3Type_SuitStatistics : ES3ObjectType
	{
		// Assigned in the constructor, and null until then.
		public static ES3Type Instance = null;

		public ES3Type_SuitStatistics() : base(typeof(LanvaRa.Spider.SuitStatistics)){ Instance = this; }

		
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (LanvaRa.Spider.SuitStatistics)obj;
			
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
			var instance = (LanvaRa.Spider.SuitStatistics)obj;
			// Because lookup is by name, a save written with the fields in any order loads the
			// same way.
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
					// The times are Single and _wonLastGame is Boolean, while every other field is
					// Int32, and each must match the real field type.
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
					// An unrecognised name is skipped, so the reader stays aligned for the next
					// property.
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new LanvaRa.Spider.SuitStatistics();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3Type_SuitStatisticsArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// This captures ES3Type_SuitStatistics.Instance at construction, so that type has to be
		/// constructed first.
		/// </summary>
		public ES3Type_SuitStatisticsArray() : base(typeof(LanvaRa.Spider.SuitStatistics[]), ES3Type_SuitStatistics.Instance)
		{
			Instance = this;
		}
	}
}
