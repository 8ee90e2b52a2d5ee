// Stand-in for Unity's JsonUtility (UnityEngine): JSON of an object's fields, written and read
// with System.Text.Json.
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string ToJson(object obj)
		{
			return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, options);
		}
	}
}
