// Replacement of the outside PlayerPrefs library (outside code): keys kept in memory, written by Save to
// PlayerPrefs.txt under Application.persistentDataPath and read back from there on first use.
// File format: one key per line, "type<TAB>key<TAB>value" with type s, i or f and \\, \t, \n, \r escaped.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static PlayerPrefs()
		{
			UnityEngine.Engine.Resetting += Reload;
		}

		static string FilePath
		{
			get
			{
				return Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt");
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if(values == null)
				{
					Load();
				}

				return values;
			}
		}

		/// <summary>
		/// Forgets the keys in memory; the next call reads the file again (a new run, or a changed data folder).
		/// Engine.Reset() calls it too.
		/// </summary>
		public static void Reload()
		{
			values = null;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static string GetString(string key)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : string.Empty;
		}

		public static int GetInt(string key)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		public static float GetFloat(string key)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : 0.0f;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();

			foreach(KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}

			Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
			File.WriteAllText(FilePath, text.ToString());
		}

		static void Load()
		{
			values = new Dictionary<string, object>();

			if(!File.Exists(FilePath))
			{
				return;
			}

			foreach(string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');

				if(parts.Length != 3)
				{
					continue;
				}

				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);

				switch(parts[0])
				{
					case "i": values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "f": values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
					default: values[key] = value; break;
				}
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder result = new StringBuilder();

			for(int i = 0; i < s.Length; i++)
			{
				char c = s[i];

				if(c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}

				result.Append(c);
			}

			return result.ToString();
		}
	}
}
