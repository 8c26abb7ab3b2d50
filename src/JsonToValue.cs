/*
 * Reads typed values out of JSON objects by key and falls back to a default the caller passes in.
 * get finds the raw value, but only when the input is an object that holds the key. Each typed
 * reader then converts by JSON kind, and toInt and toFloat are shared by the single-value and
 * array readers. Text is parsed with the invariant culture, so "1.5" reads the same whatever the
 * device locale.
 */
using System;
using System.Collections;
using System.Globalization;

namespace LitJson
{
	/// <summary>
	/// Reads a value of a JSON object by key. A missing object, a missing key, a null or a value of
	/// another kind gives the default passed in.
	/// </summary>
	public static class JsonToValue
	{
		/// <summary>
		/// Gives null for a null input, a non-object or an absent key, so each reader only has to
		/// test for null.
		/// </summary>
		static JsonData get(JsonData data, string key)
		{
			if (data == null || !data.IsObject || !((IDictionary)data).Contains(key))
			{
				return null;
			}
			return data[key];
		}

		public static int Int(JsonData data, string key, int defaultValue)
		{
			return toInt(get(data, key), defaultValue);
		}

		public static long Long(JsonData data, string key, long defaultValue)
		{
			JsonData v = get(data, key);
			if (v == null) return defaultValue;
			// A double is cut toward zero, so 2.9 reads as 2.
			if (v.IsLong) return (long)v;
			if (v.IsInt) return (int)v;
			if (v.IsDouble) return (long)(double)v;
			long l;
			return v.IsString && long.TryParse((string)v, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : defaultValue;
		}

		public static float Float(JsonData data, string key, float defaultValue)
		{
			return toFloat(get(data, key), defaultValue);
		}

		public static bool Bool(JsonData data, string key, bool defaultValue)
		{
			JsonData v = get(data, key);
			if (v == null) return defaultValue;
			if (v.IsBoolean) return (bool)v;
			// Any nonzero number counts as true; text must parse with bool.TryParse, as "true" or
			// "False" do.
			if (v.IsInt) return (int)v != 0;
			bool b;
			return v.IsString && bool.TryParse((string)v, out b) ? b : defaultValue;
		}

		public static string String(JsonData data, string key, string defaultValue)
		{
			JsonData v = get(data, key);
			if (v == null) return defaultValue;
			if (v.IsString) return (string)v;
			// Numbers and booleans come back as their ToString text, while arrays and objects give
			// the default.
			return v.IsArray || v.IsObject ? defaultValue : v.ToString();
		}

		/// <summary>An empty array when the key is missing.</summary>
		public static int[] IntArray(JsonData data, string key)
		{
			return IntArray(data, key, new int[0]);
		}

		public static int[] IntArray(JsonData data, string key, int[] defaultValue)
		{
			JsonData v = get(data, key);
			if (v == null || !v.IsArray) return defaultValue;
			int[] r = new int[v.Count];
			// An element that cannot be read becomes 0 without failing the whole array, so
			// [1,"x",3] reads as {1,0,3}.
			for (int i = 0; i < v.Count; i++) r[i] = toInt(v[i], 0);
			return r;
		}

		public static float[] FloatArray(JsonData data, string key, float[] defaultValue)
		{
			JsonData v = get(data, key);
			if (v == null || !v.IsArray) return defaultValue;
			float[] r = new float[v.Count];
			for (int i = 0; i < v.Count; i++) r[i] = toFloat(v[i], 0f);
			return r;
		}

		public static string[] StringArray(JsonData data, string key, string[] defaultValue)
		{
			JsonData v = get(data, key);
			if (v == null || !v.IsArray) return defaultValue;
			string[] r = new string[v.Count];
			// A null element stays null, and any other element that is not text, such as a number,
			// becomes its text.
			for (int i = 0; i < v.Count; i++) r[i] = v[i] == null ? null : (v[i].IsString ? (string)v[i] : v[i].ToString());
			return r;
		}

		static int toInt(JsonData v, int defaultValue)
		{
			if (v == null) return defaultValue;
			if (v.IsInt) return (int)v;
			if (v.IsLong) return (int)(long)v;
			// A double is cut toward zero here too, so 3.7 gives 3.
			if (v.IsDouble) return (int)(double)v;
			int i;
			return v.IsString && int.TryParse((string)v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
		}

		/// <summary>A JSON number as it is, text in the invariant number format, else the default.</summary>
		internal static float toFloat(JsonData v, float defaultValue)
		{
			if (v == null) return defaultValue;
			if (v.IsDouble) return (float)(double)v;
			if (v.IsInt) return (int)v;
			if (v.IsLong) return (long)v;
			float f;
			// NumberStyles.Float allows a sign and an exponent, so "1e3" reads as 1000.
			return v.IsString && float.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}
	}
}
