/*
 * Binary save and load handlers that turn textures, audio clips, game objects, some UI and
 * line-renderer components, and several game statistics and daily records into bytes and back.
 * Each ES2Type subclass names its target type in its base constructor. Each one pairs a Write that
 * emits values in a fixed sequence with Read methods that consume the same sequence. In most of
 * them the one-argument Read builds or fetches an instance and passes it to Read(reader, obj) to
 * fill. The texture and audio handlers put a count byte first and read indexed fields in a loop,
 * while the statistics and component handlers rely on position alone. The ES3 types at the end
 * write named properties instead, so their readers match by name and skip names they don't know.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Saves a Texture2D as its raw pixel bytes plus its sampling settings, after a leading field
/// count.
/// </summary>
public sealed class ES2_RawTexture2D : ES2Type
{
	public ES2_RawTexture2D() : base(typeof(Texture2D))
	{
		key = 17;
	}

	public override void Write(object data, ES2Writer writer)
	{
		var texture = (Texture2D)data;

		// Field count: the reader loops this many times over the indices below, and an index its
		// switch doesn't list ends the read.
		writer.writer.Write((byte)6);

		// 0:
		// The size and format go first, so the reader can size the texture for the raw bytes.
		writer.writer.Write(texture.width);
		writer.writer.Write(texture.height);
		writer.writer.Write((int)texture.format);
		// GetRawTextureData returns bytes laid out in the texture's own format, so they only make
		// sense when loaded back with the format written just above.
		byte[] rawTextureData = texture.GetRawTextureData();
		// The length prefix lets the reader call ReadBytes with the exact byte count.
		writer.writer.Write(rawTextureData.Length);
		writer.writer.Write(rawTextureData);
    
		// 1:
		writer.writer.Write((int)texture.filterMode);

		// 2:
		writer.writer.Write(texture.anisoLevel);

		// 3:
		writer.writer.Write((int)texture.wrapMode);

		// 4
		writer.writer.Write(texture.mipMapBias);
	}

	public override object Read(ES2Reader reader)
	{
		// The texture starts at zero size; field 0 gives it the saved width, height and format.
		Texture2D instance = new Texture2D(0,0);
		// All field parsing happens in the two-argument Read, and each call returns a new texture.
		Read(reader, instance);
		return instance;
	}

	public override void Read(ES2Reader reader, object obj)
	{
		Texture2D instance = (Texture2D)obj;
    
		// Read as a single byte, so a record can declare at most 255 fields.
		int size = reader.reader.ReadByte();

		for(int i=0; i<size; i++)
		{
        		// Fields are taken strictly by index, so the writer's order 0 to 4 is the only one
        		// accepted and no field can be skipped.
        		switch(i)
			{
				case 0:
				// C# evaluates arguments left to right, so width, height and format are consumed
				// in the order Write produced them. The final false asks for no mipmaps.
				instance.Resize(reader.reader.ReadInt32(), reader.reader.ReadInt32(), (TextureFormat)reader.reader.ReadInt32(), false);
				// The inner ReadInt32 runs first and takes the length prefix, then ReadBytes takes
				// that many bytes.
				instance.LoadRawTextureData(reader.reader.ReadBytes(reader.reader.ReadInt32()));
				// Apply uploads the loaded bytes so the texture shows them. Without it only the
				// CPU-side copy would change.
				instance.Apply();
				break;
			
				case 1:
					instance.filterMode = (FilterMode)reader.reader.ReadInt32();
					break;
        	
				case 2:
					instance.anisoLevel = reader.reader.ReadInt32();
					break;

				case 3:
					instance.wrapMode = (TextureWrapMode)reader.reader.ReadInt32();
					break;

				case 4:
					instance.mipMapBias = reader.reader.ReadSingle();
					break;

				default:
					// Any index past 4 returns at once, and later bytes of this record are left
					// unread.
					return;
			}
		}
	}
}

/// <summary>
/// Hidden from editor code completion. Stores an AudioClip's name, shape and sample data.
/// </summary>
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
public sealed class ES2_AudioClip : ES2Type
{
	public ES2_AudioClip() : base(typeof(AudioClip))
	{
		key = 25;
	}

    public override void Write(object data, ES2Writer writer)
    {
	    AudioClip clip = (AudioClip)data;
	    writer.writer.Write((byte)5); // Number of properties. If you add or remove properties below, make sure to update this.

	    // 0:
	    float[] soundData = new float[clip.samples * clip.channels];
	    // Samples are interleaved, so the buffer holds samples × channels floats; 44100 samples in
	    // stereo gives 88200. GetData fills it from sample offset 0.
	    clip.GetData(soundData, 0);
	    writer.writer.Write(clip.name);
	    writer.writer.Write(clip.samples);
	    writer.writer.Write(clip.channels);
	    writer.writer.Write(clip.frequency);
	    // The float array goes through the ES2Writer rather than the raw BinaryWriter, so Read
	    // takes it back with ReadArray and ES2_float.
	    writer.Write(soundData);
    }

	public override object Read(ES2Reader reader)
	{
		// The clip stays null unless field 4 is reached, so a record that declares fewer than five
		// fields yields null.
		AudioClip clip = null;

		string name = string.Empty;
		int samples = 0;
		int channels = 0;
		// The header values are kept in locals because AudioClip.Create needs all four at once, in
		// field 4.
		int frequency = 0;
    
		var size = reader.reader.ReadByte();
    
		for(int i = 0; i < size; i++)
		{
			switch(i)
			{
				case 0:
					name = reader.reader.ReadString();
					break;
				
				case 1:
					samples = reader.reader.ReadInt32();
					break;
				
				case 2:
					channels = reader.reader.ReadInt32();
					break;

				case 3:
					frequency = reader.reader.ReadInt32();
					break;
				
				case 4:
					// The final false makes a non-streamed clip, whose samples are then set from
					// the array.
					clip = AudioClip.Create(name, samples, channels, frequency, false);
					// SetData starts at offset 0, mirroring the GetData call in Write.
					clip.SetData(reader.ReadArray<float>(new ES2_float()), 0);
					break;
				
				default:
					return clip;
			}
		}
		return clip;
	}
}

/// <summary>
/// Saves a GameObject as those of its components that have a registered handler, each record tagged
/// with that handler's hash.
/// </summary>
public sealed class ES2_GameObject : ES2Type
{
	public ES2_GameObject() : base(typeof(GameObject))
	{
	}

	public override void Write(object data, ES2Writer writer)
	{
		var go = (GameObject)data;
		// Asking for typeof(Component) matches every component on the object, Transform included.
		var comps = go.GetComponents(typeof(Component));
	    
	    // Get components that are persistable only
	    List<Component> components = new List<Component>();
		// Components with no ES2Type are dropped here, so the count written next matches the
		// number of records that follow.
		foreach(var c in comps)
			if(ES2TypeManager.GetES2Type(c.GetType()) != null)
			    components.Add(c);

		writer.Write(components.Count);
		foreach(var c in components)
		{
			var es2Type = ES2TypeManager.GetES2Type(c.GetType());
			// The hash goes before each record so Read can find the right handler without knowing
			// the type in advance.
			writer.Write(es2Type.hash);
			writer.Write<Component>(c);
		}
	}

	public override void Read(ES2Reader reader, object c)
	{
		var go = (GameObject)c;

		int components = reader.Read<int>();
		for(int i=0; i<components; i++)
		{
			// Finds the handler by the hash that Write stored. The handler's type field gives the
			// component type to look for.
			var type = ES2TypeManager.GetES2Type(reader.Read<int>());
			// An existing component is reused and filled in place. This matters for types such as
			// Transform, which every GameObject already has.
			Component component = go.GetComponent(type.type);
			if(component == null)
				component = go.AddComponent(type.type);
			// Loads into the found or added component instead of creating a separate object.
			reader.Read<System.Object>(type, component);
		}
	}

	public override object Read(ES2Reader reader)
	{
		// A fresh empty GameObject receives each saved component in turn.
		var go = new GameObject();
		Read(reader, go);
		return go;
	}
}

/// <summary>
/// Passes a string-keyed dictionary of WinLevelResults to the writer's generic dictionary support.
/// Read returns a newly read dictionary rather than filling an existing one.
/// </summary>
public class ES2UserType_DictStrWinLevelResults : ES2Type
{
	public ES2UserType_DictStrWinLevelResults() : base(typeof(System.Collections.Generic.Dictionary<System.String, LanvaRa.Klondike.WinLevelResults>)){}
	public override void Write(object obj, ES2Writer writer)
	{
		System.Collections.Generic.Dictionary<System.String, LanvaRa.Klondike.WinLevelResults> data = (System.Collections.Generic.Dictionary<System.String, LanvaRa.Klondike.WinLevelResults>)obj;
		
  writer.Write<string, LanvaRa.Klondike.WinLevelResults>(data);
	}
	public override object Read(ES2Reader reader)
	{
		return reader.ReadDictionary<string, LanvaRa.Klondike.WinLevelResults>();
	}
}

/// <summary>
/// Stores a DailyData as its Level string alone.
/// </summary>
public class ES2UserType_DailyData : ES2Type
{
	public ES2UserType_DailyData() : base(typeof(LanvaRa.Klondike.DailyData)){}
	public override void Write(object obj, ES2Writer writer)
	{
		LanvaRa.Klondike.DailyData data = (LanvaRa.Klondike.DailyData)obj;
		
  writer.Write<string>(data.Level);
		}
	public override object Read(ES2Reader reader)
	{
		// Creates an empty instance and fills it through the two-argument Read.
		LanvaRa.Klondike.DailyData instance = new LanvaRa.Klondike.DailyData(); Read(reader, instance); return instance;
	}
	public override void Read(ES2Reader reader, object c)
	{
		LanvaRa.Klondike.DailyData instance = (LanvaRa.Klondike.DailyData)c;
		 instance.Level = reader.Read<System.String>();
	}
}

/// <summary>
/// Same dictionary pass-through as the WinLevelResults dictionary handler, with DailyData values.
/// </summary>
public class ES2UserType_DictStrDailyData : ES2Type
{
	public ES2UserType_DictStrDailyData() : base(typeof(System.Collections.Generic.Dictionary<System.String, LanvaRa.Klondike.DailyData>)){}
	public override void Write(object obj, ES2Writer writer)
	{
		System.Collections.Generic.Dictionary<System.String, LanvaRa.Klondike.DailyData> data = (System.Collections.Generic.Dictionary<System.String, LanvaRa.Klondike.DailyData>)obj;
		
  writer.Write<string, LanvaRa.Klondike.DailyData>(data);
	}
	public override object Read(ES2Reader reader)
	{
		return reader.ReadDictionary<string, LanvaRa.Klondike.DailyData>();
	}
}

/// <summary>
/// Positional format: fourteen values with no names or count. Read must take them in exactly the
/// order Write emits them, and adding a field means editing both lists together, or saves written
/// before the change would misalign.
/// </summary>
public class ES2UserType_LanvaRaFreeCellStatistics : ES2Type
{
	public ES2UserType_LanvaRaFreeCellStatistics() : base(typeof(LanvaRa.FreeCell.Statistics)){}
	public override void Write(object obj, ES2Writer writer)
	{
		LanvaRa.FreeCell.Statistics data = (LanvaRa.FreeCell.Statistics)obj;
		
  writer.Write<int>(data.TotalWins);
		
  writer.Write<int>(data.TotalWinsWithoutUndo);
		
  writer.Write<int>(data.TotalLosses);
		
  writer.Write<int>(data.HighScore);
		
  writer.Write<int>(data.TotalScore);
		
  // Times switch to float here. The reader must use Single at the same positions, or every later
  // value shifts.
  writer.Write<float>(data.BestTime);
		
  writer.Write<float>(data.TotalTimePlayed);
		
  writer.Write<float>(data.WorstTime);
		
  writer.Write<int>(data.LeastMoves);
		
  writer.Write<int>(data.TotalMoves);
		
  writer.Write<int>(data.MostMoves);
		
  writer.Write<int>(data.StreakCurrent);
		
  writer.Write<int>(data.StreakBest);
		
  writer.Write<bool>(data.WonLastGame);
		}
	public override object Read(ES2Reader reader)
	{
		LanvaRa.FreeCell.Statistics instance = new LanvaRa.FreeCell.Statistics(); Read(reader, instance); return instance;
	}
	public override void Read(ES2Reader reader, object c)
	{
		LanvaRa.FreeCell.Statistics instance = (LanvaRa.FreeCell.Statistics)c;
		 // Mirrors Write one to one: seven ints come first and then three floats; three ints and a
		 // bool follow after that.
		 instance.TotalWins = reader.Read<System.Int32>();
		instance.TotalWinsWithoutUndo = reader.Read<System.Int32>();
		instance.TotalLosses = reader.Read<System.Int32>();
		instance.HighScore = reader.Read<System.Int32>();
		instance.TotalScore = reader.Read<System.Int32>();
		instance.BestTime = reader.Read<System.Single>();
		instance.TotalTimePlayed = reader.Read<System.Single>();
		instance.WorstTime = reader.Read<System.Single>();
		instance.LeastMoves = reader.Read<System.Int32>();
		instance.TotalMoves = reader.Read<System.Int32>();
		instance.MostMoves = reader.Read<System.Int32>();
		instance.StreakCurrent = reader.Read<System.Int32>();
		instance.StreakBest = reader.Read<System.Int32>();
		instance.WonLastGame = reader.Read<System.Boolean>();
	}
}

/// <summary>
/// Uses the same positional scheme as the other statistics handlers, but with twelve values and no
/// WorstTime or MostMoves, so its records can't be read by those handlers.
/// </summary>
public class ES2UserType_LanvaRaSolitairePyramidModeStatistics : ES2Type
{
	public ES2UserType_LanvaRaSolitairePyramidModeStatistics() : base(typeof(LanvaRa.Pyramid.ModeStatistics)){}
	public override void Write(object obj, ES2Writer writer)
	{
		LanvaRa.Pyramid.ModeStatistics data = (LanvaRa.Pyramid.ModeStatistics)obj;
		
  writer.Write<int>(data.TotalWins);
		
  writer.Write<int>(data.TotalWinsWithoutUndo);
		
  writer.Write<int>(data.TotalLosses);
		
  writer.Write<int>(data.HighScore);
		
  writer.Write<int>(data.TotalScore);
		
  writer.Write<float>(data.BestTime);
		
  writer.Write<float>(data.TotalTimePlayed);
		
  // LeastMoves follows TotalTimePlayed directly here, because this type writes no WorstTime.
  writer.Write<int>(data.LeastMoves);
		
  writer.Write<int>(data.TotalMoves);
		
  writer.Write<int>(data.StreakCurrent);
		
  writer.Write<int>(data.StreakBest);
		
  writer.Write<bool>(data.WonLastGame);
		}
	public override object Read(ES2Reader reader)
	{
		LanvaRa.Pyramid.ModeStatistics instance = new LanvaRa.Pyramid.ModeStatistics(); Read(reader, instance); return instance;
	}
	public override void Read(ES2Reader reader, object c)
	{
		LanvaRa.Pyramid.ModeStatistics instance = (LanvaRa.Pyramid.ModeStatistics)c;
		 instance.TotalWins = reader.Read<System.Int32>();
		instance.TotalWinsWithoutUndo = reader.Read<System.Int32>();
		instance.TotalLosses = reader.Read<System.Int32>();
		instance.HighScore = reader.Read<System.Int32>();
		instance.TotalScore = reader.Read<System.Int32>();
		instance.BestTime = reader.Read<System.Single>();
		instance.TotalTimePlayed = reader.Read<System.Single>();
		instance.LeastMoves = reader.Read<System.Int32>();
		instance.TotalMoves = reader.Read<System.Int32>();
		instance.StreakCurrent = reader.Read<System.Int32>();
		instance.StreakBest = reader.Read<System.Int32>();
		instance.WonLastGame = reader.Read<System.Boolean>();
	}
}

/// <summary>
/// Writes the same fourteen values, in the same order, as the FreeCell statistics handler.
/// </summary>
public class ES2UserType_LanvaRaSolitaireSuitStatistics : ES2Type
{
	public ES2UserType_LanvaRaSolitaireSuitStatistics() : base(typeof(LanvaRa.Spider.SuitStatistics)){}
	public override void Write(object obj, ES2Writer writer)
	{
		LanvaRa.Spider.SuitStatistics data = (LanvaRa.Spider.SuitStatistics)obj;
		
  writer.Write<int>(data.TotalWins);
		
  writer.Write<int>(data.TotalWinsWithoutUndo);
		
  writer.Write<int>(data.TotalLosses);
		
  writer.Write<int>(data.HighScore);
		
  writer.Write<int>(data.TotalScore);
		
  writer.Write<float>(data.BestTime);
		
  writer.Write<float>(data.TotalTimePlayed);
		
  writer.Write<float>(data.WorstTime);
		
  writer.Write<int>(data.LeastMoves);
		
  writer.Write<int>(data.TotalMoves);
		
  writer.Write<int>(data.MostMoves);
		
  writer.Write<int>(data.StreakCurrent);
		
  writer.Write<int>(data.StreakBest);
		
  writer.Write<bool>(data.WonLastGame);
		}
	public override object Read(ES2Reader reader)
	{
		LanvaRa.Spider.SuitStatistics instance = new LanvaRa.Spider.SuitStatistics(); Read(reader, instance); return instance;
	}
	public override void Read(ES2Reader reader, object c)
	{
		LanvaRa.Spider.SuitStatistics instance = (LanvaRa.Spider.SuitStatistics)c;
		 instance.TotalWins = reader.Read<System.Int32>();
		instance.TotalWinsWithoutUndo = reader.Read<System.Int32>();
		instance.TotalLosses = reader.Read<System.Int32>();
		instance.HighScore = reader.Read<System.Int32>();
		instance.TotalScore = reader.Read<System.Int32>();
		instance.BestTime = reader.Read<System.Single>();
		instance.TotalTimePlayed = reader.Read<System.Single>();
		instance.WorstTime = reader.Read<System.Single>();
		instance.LeastMoves = reader.Read<System.Int32>();
		instance.TotalMoves = reader.Read<System.Int32>();
		instance.MostMoves = reader.Read<System.Int32>();
		instance.StreakCurrent = reader.Read<System.Int32>();
		instance.StreakBest = reader.Read<System.Int32>();
		instance.WonLastGame = reader.Read<System.Boolean>();
	}
}

/// <summary>
/// Only hideFlags is stored, and other renderer state is left as found.
/// </summary>
public class ES2UserType_UnityEngineCanvasRenderer : ES2Type
{
	public ES2UserType_UnityEngineCanvasRenderer() : base(typeof(UnityEngine.CanvasRenderer)){}
	public override void Write(object obj, ES2Writer writer)
	{
		UnityEngine.CanvasRenderer data = (UnityEngine.CanvasRenderer)obj;
		
  writer.Write<UnityEngine.HideFlags>(data.hideFlags);
		}
	public override object Read(ES2Reader reader)
	{
		// GetOrCreate supplies the instance, which the two-argument Read then fills.
		UnityEngine.CanvasRenderer instance = GetOrCreate<UnityEngine.CanvasRenderer>(); Read(reader, instance); return instance;
	}
	public override void Read(ES2Reader reader, object c)
	{
		UnityEngine.CanvasRenderer instance = (UnityEngine.CanvasRenderer)c;
		 instance.hideFlags = reader.Read<UnityEngine.HideFlags>();
	}
}

/// <summary>
/// Writes a long fixed sequence of renderer settings and then the point positions. Read mirrors it
/// value for value, including the entries that appear twice near the end, so both lists must change
/// together.
/// </summary>
public class ES2UserType_UnityEngineLineRenderer : ES2Type
{
	public ES2UserType_UnityEngineLineRenderer() : base(typeof(UnityEngine.LineRenderer)){}
	public override void Write(object obj, ES2Writer writer)
	{
		UnityEngine.LineRenderer data = (UnityEngine.LineRenderer)obj;
		
  writer.Write<System.Single>(data.startWidth);
		
  writer.Write<System.Single>(data.endWidth);
		
  writer.Write<System.Single>(data.widthMultiplier);
		
  writer.Write<UnityEngine.Color>(data.startColor);
		
  writer.Write<UnityEngine.Color>(data.endColor);
		
  writer.Write<UnityEngine.Gradient>(data.colorGradient);
		
  // positionCount is written early so that Read sets it well before SetPositions at the end.
  writer.Write<System.Int32>(data.positionCount);
		
  writer.Write<System.Boolean>(data.useWorldSpace);
		
  writer.Write<System.Boolean>(data.loop);
		
  writer.Write<System.Int32>(data.numCornerVertices);
		
  writer.Write<System.Int32>(data.numCapVertices);
		
  writer.Write<UnityEngine.LineTextureMode>(data.textureMode);
		
  writer.Write<UnityEngine.LineAlignment>(data.alignment);
		
  writer.Write<System.Boolean>(data.enabled);
		
  writer.Write<UnityEngine.Rendering.ShadowCastingMode>(data.shadowCastingMode);
		
  writer.Write<System.Boolean>(data.receiveShadows);
		
  writer.Write<UnityEngine.Material>(data.material);
		
  writer.Write<UnityEngine.Material>(data.sharedMaterial);
		
  // The material arrays go through the same Write call, and Read takes them back with ReadArray in
  // the same order.
  writer.Write<UnityEngine.Material>(data.materials);
		writer.Write<UnityEngine.Material>(data.sharedMaterials);
		
  writer.Write<System.Int32>(data.lightmapIndex);
		
  writer.Write<System.Int32>(data.realtimeLightmapIndex);
		
  writer.Write<UnityEngine.Vector4>(data.lightmapScaleOffset);
		
  writer.Write<UnityEngine.MotionVectorGenerationMode>(data.motionVectorGenerationMode);
		
  writer.Write<UnityEngine.Vector4>(data.realtimeLightmapScaleOffset);
		
  writer.Write<UnityEngine.Rendering.LightProbeUsage>(data.lightProbeUsage);
		
  writer.Write<UnityEngine.GameObject>(data.lightProbeProxyVolumeOverride);
		
  writer.Write<UnityEngine.Transform>(data.probeAnchor);
		
  writer.Write<UnityEngine.Rendering.ReflectionProbeUsage>(data.reflectionProbeUsage);
		
  writer.Write<System.String>(data.sortingLayerName);
		
  writer.Write<System.Int32>(data.sortingLayerID);
		
  writer.Write<System.Int32>(data.sortingOrder);
		
  writer.Write<UnityEngine.Vector4>(data.lightmapScaleOffset);
		
  writer.Write<UnityEngine.Transform>(data.probeAnchor);
		
  writer.Write<UnityEngine.Rendering.ShadowCastingMode>(data.shadowCastingMode);
		
  writer.Write<UnityEngine.Rendering.LightProbeUsage>(data.lightProbeUsage);
		// The buffer is sized by positionCount, so GetPositions fills it exactly.
		UnityEngine.Vector3[] positions = new UnityEngine.Vector3[data.positionCount];
      data.GetPositions(positions);
      writer.Write<UnityEngine.Vector3>(positions);
		}
	public override object Read(ES2Reader reader)
	{
		UnityEngine.LineRenderer instance = GetOrCreate<UnityEngine.LineRenderer>(); Read(reader, instance); return instance;
	}
	public override void Read(ES2Reader reader, object c)
	{
		UnityEngine.LineRenderer instance = (UnityEngine.LineRenderer)c;
		 instance.startWidth = reader.Read<System.Single>();
		instance.endWidth = reader.Read<System.Single>();
		instance.widthMultiplier = reader.Read<System.Single>();
		instance.startColor = reader.Read<UnityEngine.Color>();
		instance.endColor = reader.Read<UnityEngine.Color>();
		instance.colorGradient = reader.Read<UnityEngine.Gradient>();
		// Setting positionCount here sizes the point list before SetPositions supplies the points.
		instance.positionCount = reader.Read<System.Int32>();
		instance.useWorldSpace = reader.Read<System.Boolean>();
		instance.loop = reader.Read<System.Boolean>();
		instance.numCornerVertices = reader.Read<System.Int32>();
		instance.numCapVertices = reader.Read<System.Int32>();
		instance.textureMode = reader.Read<UnityEngine.LineTextureMode>();
		instance.alignment = reader.Read<UnityEngine.LineAlignment>();
		instance.enabled = reader.Read<System.Boolean>();
		instance.shadowCastingMode = reader.Read<UnityEngine.Rendering.ShadowCastingMode>();
		instance.receiveShadows = reader.Read<System.Boolean>();
		instance.material = reader.Read<UnityEngine.Material>();
		instance.sharedMaterial = reader.Read<UnityEngine.Material>();
		 
       instance.materials = reader.ReadArray<UnityEngine.Material>(); 
      instance.sharedMaterials = reader.ReadArray<UnityEngine.Material>();
		instance.lightmapIndex = reader.Read<System.Int32>();
		instance.realtimeLightmapIndex = reader.Read<System.Int32>();
		instance.lightmapScaleOffset = reader.Read<UnityEngine.Vector4>();
		instance.motionVectorGenerationMode = reader.Read<UnityEngine.MotionVectorGenerationMode>();
		instance.realtimeLightmapScaleOffset = reader.Read<UnityEngine.Vector4>();
		instance.lightProbeUsage = reader.Read<UnityEngine.Rendering.LightProbeUsage>();
		instance.lightProbeProxyVolumeOverride = reader.Read<UnityEngine.GameObject>();
		instance.probeAnchor = reader.Read<UnityEngine.Transform>();
		instance.reflectionProbeUsage = reader.Read<UnityEngine.Rendering.ReflectionProbeUsage>();
		instance.sortingLayerName = reader.Read<System.String>();
		instance.sortingLayerID = reader.Read<System.Int32>();
		instance.sortingOrder = reader.Read<System.Int32>();
		instance.lightmapScaleOffset = reader.Read<UnityEngine.Vector4>();
		instance.probeAnchor = reader.Read<UnityEngine.Transform>();
		instance.shadowCastingMode = reader.Read<UnityEngine.Rendering.ShadowCastingMode>();
		instance.lightProbeUsage = reader.Read<UnityEngine.Rendering.LightProbeUsage>();
		// The positions array is read last, matching the final Write.
		instance.SetPositions(reader.ReadArray<UnityEngine.Vector3>());
	}
}

/// <summary>
/// Stores only hideFlags. Position, size and anchors are not part of the record.
/// </summary>
public class ES2UserType_UnityEngineRectTransform : ES2Type
{
	public ES2UserType_UnityEngineRectTransform() : base(typeof(UnityEngine.RectTransform)){}
	public override void Write(object obj, ES2Writer writer)
	{
		UnityEngine.RectTransform data = (UnityEngine.RectTransform)obj;
		
  writer.Write<UnityEngine.HideFlags>(data.hideFlags);
		}
	public override object Read(ES2Reader reader)
	{
		UnityEngine.RectTransform instance = GetOrCreate<UnityEngine.RectTransform>(); Read(reader, instance); return instance;
	}
	public override void Read(ES2Reader reader, object c)
	{
		UnityEngine.RectTransform instance = (UnityEngine.RectTransform)c;
		 instance.hideFlags = reader.Read<UnityEngine.HideFlags>();
	}
}

/// <summary>
/// Saves five layout and style settings of a Text component. The text string and the font are not
/// part of the record.
/// </summary>
public class ES2UserType_UnityEngineUIText : ES2Type
{
	public ES2UserType_UnityEngineUIText() : base(typeof(UnityEngine.UI.Text)){}
	public override void Write(object obj, ES2Writer writer)
	{
		UnityEngine.UI.Text data = (UnityEngine.UI.Text)obj;
		
  writer.Write<UnityEngine.TextAnchor>(data.alignment);
		
  writer.Write<UnityEngine.HorizontalWrapMode>(data.horizontalOverflow);
		
  writer.Write<UnityEngine.VerticalWrapMode>(data.verticalOverflow);
		
  writer.Write<UnityEngine.FontStyle>(data.fontStyle);
		
  writer.Write<UnityEngine.HideFlags>(data.hideFlags);
		}
	public override object Read(ES2Reader reader)
	{
		UnityEngine.UI.Text instance = GetOrCreate<UnityEngine.UI.Text>(); Read(reader, instance); return instance;
	}
	public override void Read(ES2Reader reader, object c)
	{
		UnityEngine.UI.Text instance = (UnityEngine.UI.Text)c;
		 // Reads back the five values in Write's order: alignment, the two overflow modes,
		 // fontStyle, hideFlags.
		 instance.alignment = reader.Read<UnityEngine.TextAnchor>();
		instance.horizontalOverflow = reader.Read<UnityEngine.HorizontalWrapMode>();
		instance.verticalOverflow = reader.Read<UnityEngine.VerticalWrapMode>();
		instance.fontStyle = reader.Read<UnityEngine.FontStyle>();
		instance.hideFlags = reader.Read<UnityEngine.HideFlags>();
	}
}

/// <summary>
/// Three ints in the order Time, Score, Moves.
/// </summary>
public class ES2UserType_WinLevelResults : ES2Type
{
	public ES2UserType_WinLevelResults() : base(typeof(LanvaRa.Klondike.WinLevelResults)){}
	public override void Write(object obj, ES2Writer writer)
	{
		LanvaRa.Klondike.WinLevelResults data = (LanvaRa.Klondike.WinLevelResults)obj;
		
  writer.Write<int>(data.Time);
		
  writer.Write<int>(data.Score);
		
  writer.Write<int>(data.Moves);
		}
	public override object Read(ES2Reader reader)
	{
		LanvaRa.Klondike.WinLevelResults instance = new LanvaRa.Klondike.WinLevelResults(); Read(reader, instance); return instance;
	}
	public override void Read(ES2Reader reader, object c)
	{
		LanvaRa.Klondike.WinLevelResults instance = (LanvaRa.Klondike.WinLevelResults)c;
		 instance.Time = reader.Read<System.Int32>();
		instance.Score = reader.Read<System.Int32>();
		instance.Moves = reader.Read<System.Int32>();
	}
}

namespace ES3Types
{
    /// <summary>
    /// The attribute lists the property names this type handles. It matches the name passed to
    /// WriteProperty and the case label in ReadObject.
    /// </summary>
    [ES3PropertiesAttribute("Level")]
    public class ES3Type_DailyData : ES3ObjectType
    {
        /// <summary>
        /// Set by the constructor. The array type below reads it to get its element handler, so it
        /// stays null until an instance exists.
        /// </summary>
        public static ES3Type Instance = null;

        public ES3Type_DailyData() : base(typeof(LanvaRa.Klondike.DailyData))
        { 
        	Instance = this;
        }

        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (LanvaRa.Klondike.DailyData)obj;
		// Written as a named property with an explicit string handler, so the reader matches it by
		// name rather than position.
		writer.WriteProperty("Level", instance.Level, ES3Type_string.Instance);
        }

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (LanvaRa.Klondike.DailyData)obj;
            // Iterates the names actually present in the data, so their order doesn't matter and a
            // missing property leaves the field unchanged.
            foreach(string propertyName in reader.Properties)
            {
		switch(propertyName)
		{
			case "Level":
			instance.Level = reader.Read<System.String>(ES3Type_string.Instance);
			break;
			default:
				// Unknown names are skipped, so data carrying extra properties still loads.
				reader.Skip();
			break;
		}
            }
        }

        protected override object ReadObject<T>(ES3Reader reader)
        {
            // A new instance filled by the overload above.
            var instance = new LanvaRa.Klondike.DailyData();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }

    public class ES3Type_DailyDataArray : ES3ArrayType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Takes the element handler from ES3Type_DailyData.Instance when constructed, so
        /// ES3Type_DailyData must already have been constructed or the element handler passed is
        /// null.
        /// </summary>
        public ES3Type_DailyDataArray():base(typeof(LanvaRa.Klondike.DailyData[]), ES3Type_DailyData.Instance)
        {
            Instance = this;
        }
    }
}
namespace ES3Types
{
    /// <summary>
    /// Four named properties. The names must match between this list, WriteProperty and the switch
    /// in ReadObject.
    /// </summary>
    [ES3PropertiesAttribute("Game","StockRuns","ClearAll","Hand")]
    public class ES3Type_PyramidDailyData : ES3ObjectType
    {
        public static ES3Type Instance = null;

        public ES3Type_PyramidDailyData() : base(typeof(LanvaRa.Pyramid.PyramidDailyData))
        { 
        	Instance = this;
        }

        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (LanvaRa.Pyramid.PyramidDailyData)obj;
		// Game and StockRuns are written without an explicit handler, unlike ClearAll and Hand
		// below.
		writer.WriteProperty("Game", instance.Game);
		writer.WriteProperty("StockRuns", instance.StockRuns);
		writer.WriteProperty("ClearAll", instance.ClearAll, ES3Type_bool.Instance);
		writer.WriteProperty("Hand", instance.Hand, ES3Type_string.Instance);
        }

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (LanvaRa.Pyramid.PyramidDailyData)obj;
            foreach(string propertyName in reader.Properties)
            {
		switch(propertyName)
		{
			case "Game":
			// Read without a handler argument, matching how Game and StockRuns were written.
			instance.Game = reader.Read<LanvaRa.Common.PyramidMode>();
			break;
			case "StockRuns":
			instance.StockRuns = reader.Read<LanvaRa.Common.PyramidStockRuns>();
			break;
			case "ClearAll":
			instance.ClearAll = reader.Read<System.Boolean>(ES3Type_bool.Instance);
			break;
			case "Hand":
			instance.Hand = reader.Read<System.String>(ES3Type_string.Instance);
			break;
			default:
				// Skipping unknown names keeps reads working when the data holds properties this
				// type doesn't list.
				reader.Skip();
			break;
		}
            }
        }

        protected override object ReadObject<T>(ES3Reader reader)
        {
            // A new instance filled by the overload above.
            var instance = new LanvaRa.Pyramid.PyramidDailyData();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }

    public class ES3Type_PyramidDailyDataArray : ES3ArrayType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Depends on construction order in the same way as the DailyData array type:
        /// ES3Type_PyramidDailyData must be constructed first.
        /// </summary>
        public ES3Type_PyramidDailyDataArray():base(typeof(LanvaRa.Pyramid.PyramidDailyData[]), ES3Type_PyramidDailyData.Instance)
        {
            Instance = this;
        }
    }
}
