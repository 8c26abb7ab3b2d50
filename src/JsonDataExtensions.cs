namespace LitJson
{
	/// <summary>
	/// The key test the code calls as Contains; LitJson 0.19 names it ContainsKey and has it for
	/// objects only.
	/// </summary>
	public static class JsonDataExtensions
	{
		public static bool Contains(this JsonData data, string key)
		{
			return data != null && data.IsObject && data.ContainsKey(key);
		}
	}
}
