// Stand-in for I2 Localization: terms from Resources/I2Languages.csv (Key,Language...), {[PARAM]} parameters, language changes re-localize texts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private const string LanguagePrefsKey = "I2 Language";
		private static List<string> s_languages;
		private static Dictionary<string, string[]> s_terms;
		private static string s_current;
		internal static readonly List<Localize> s_live = new List<Localize>();

		public static event Action OnLocalizeEvent;

		static LocalizationManager()
		{
			Simulation.Resetting += () =>
			{
				s_languages = null;
				s_terms = null;
				s_current = null;
				s_live.Clear();
				OnLocalizeEvent = null;
			};
		}

		/// The language shown: the one chosen before (kept in PlayerPrefs), else the system language, else the first column.
		public static string CurrentLanguage
		{
			get
			{
				Load();
				return s_current;
			}
			set
			{
				Load();
				if (!s_languages.Contains(value) || value == s_current)
				{
					return;
				}
				s_current = value;
				PlayerPrefs.SetString(LanguagePrefsKey, value);
				foreach (Localize localize in s_live.ToList())
				{
					localize.OnLocalize(true);
				}
				OnLocalizeEvent?.Invoke();
			}
		}

		/// <summary>
		/// SkipDisabled is ignored here and every column of the sheet is returned, unlike I2, which
		/// leaves out languages marked disabled when it is true.
		/// </summary>
		public static List<string> GetAllLanguages(bool SkipDisabled = true)
		{
			Load();
			return new List<string>(s_languages);
		}

		/// The term in the current (or given) language, falling back to the first language that has it; "" when missing.
		public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
			bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
		{
			Load();
			if (Term == null || !s_terms.TryGetValue(Term, out string[] row))
			{
				return string.Empty;
			}
			// FixForRTL, maxLineLengthForRTL and ignoreRTLnumbers are ignored in this stub, so
			// right-to-left text comes back exactly as stored in the sheet, unlike I2, which can
			// reshape it for display.
			int column = s_languages.IndexOf(overrideLanguage ?? s_current);
			string text = column >= 0 && !string.IsNullOrEmpty(row[column]) ? row[column] : row.FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? string.Empty;
			return applyParameters ? ApplyParameters(text, localParametersRoot) : text;
		}

		internal static string ApplyParameters(string text, GameObject root)
		{
			if (root == null || text.IndexOf("{[", StringComparison.Ordinal) < 0)
			{
				return text;
			}
			foreach (LocalizationParamsManager parameters in root.GetComponents<LocalizationParamsManager>())
			{
				foreach (KeyValuePair<string, string> parameter in parameters._params)
				{
					text = text.Replace("{[" + parameter.Key + "]}", parameter.Value);
				}
			}
			return text;
		}

		private static void Load()
		{
			if (s_terms != null)
			{
				return;
			}
			s_languages = new List<string>();
			s_terms = new Dictionary<string, string[]>();
			string path = Path.Combine(Simulation.ResourcesPath, "I2Languages.csv");
			List<List<string>> rows = File.Exists(path) ? ParseCsv(File.ReadAllText(path)) : new List<List<string>>();
			if (rows.Count > 0)
			{
				s_languages.AddRange(rows[0].Skip(1).Select(l => l.Trim()));
			}
			foreach (List<string> row in rows.Skip(1).Where(r => r[0].Length > 0))
			{
				s_terms[row[0]] = Enumerable.Range(1, s_languages.Count).Select(i => i < row.Count ? row[i] : string.Empty).ToArray();
			}
			string saved = PlayerPrefs.GetString(LanguagePrefsKey, "");
			string system = Application.systemLanguage.ToString();
			s_current = s_languages.Contains(saved) ? saved : s_languages.Contains(system) ? system : s_languages.FirstOrDefault() ?? string.Empty;
		}

		/// RFC 4180: comma separated, fields in double quotes may hold commas, line breaks and doubled quotes.
		private static List<List<string>> ParseCsv(string text)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"')
					{
						field.Append(c);
					}
					else if (i + 1 < text.Length && text[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else
					{
						quoted = false;
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',')
				{
					row.Add(field.ToString());
					field.Clear();
				}
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					{
						i++;
					}
					row.Add(field.ToString());
					field.Clear();
					rows.Add(row);
					row = new List<string>();
				}
				else
				{
					field.Append(c);
				}
			}
			if (field.Length > 0 || row.Count > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			return rows;
		}
	}

	/// Sets the text of its TMP_Text to its term's translation, with the parameters of
	/// the LocalizationParamsManager on the same object; again whenever the language changes.
	public class Localize : MonoBehaviour
	{
		[SerializeField]
		private string _term;

		public void SetTerm(string primary)
		{
			if (!string.IsNullOrEmpty(primary))
			{
				_term = primary;
			}
			OnLocalize(true);
		}

		public void OnLocalize(bool Force = false)
		{
			if (!Force && !isActiveAndEnabled || string.IsNullOrEmpty(_term))
			{
				return;
			}
			string text = LocalizationManager.GetTranslation(_term, applyParameters: true, localParametersRoot: gameObject);
			// Only a TMP_Text on the same object gets the translation in this stub, unlike I2's
			// Localize, which can also drive other targets such as a Unity UI Text.
			var label = GetComponent<TMPro.TMP_Text>();
			if (label != null)
			{
				label.text = text;
			}
		}

		private void OnEnable()
		{
			LocalizationManager.s_live.Add(this);
			OnLocalize();
		}

		private void OnDisable()
		{
			LocalizationManager.s_live.Remove(this);
		}
	}

	/// Holds values for the {[NAME]} parameters in the translation of the Localize on the same object.
	public class LocalizationParamsManager : MonoBehaviour
	{
		internal readonly Dictionary<string, string> _params = new Dictionary<string, string>();

		public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
		{
			_params[ParamName] = ParamValue;
			Localize target = GetComponent<Localize>();
			if (localize && target != null)
			{
				target.OnLocalize(true);
			}
		}
	}
}
