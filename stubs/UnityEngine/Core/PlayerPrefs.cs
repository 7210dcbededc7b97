// Stand-in for Unity's PlayerPrefs: kept in a file under Application.persistentDataPath, so settings last between starts.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] parts = line.Split('\t');
					if (parts.Length < 3) continue;
					string key = Unescape(parts[1]), raw = Unescape(parts[2]);
					if (parts[0] == "i") values[key] = int.Parse(raw, CultureInfo.InvariantCulture);
					else if (parts[0] == "f") values[key] = float.Parse(raw, CultureInfo.InvariantCulture);
					else values[key] = raw;
				}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c); }
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		/// <summary>
		/// Every set writes the whole file at once through Save, while Unity keeps changes in
		/// memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string raw = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : pair.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : (string)pair.Value;
				b.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(raw)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString());
		}

		/// <summary>Forgets what is in memory; the file is read again on next use, as at the next start.</summary>
		internal static void ResetState() { values = null; }
	}
}
