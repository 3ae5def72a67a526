using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Cysatec.Core.SaveSystem
{
	/// <summary>
	/// Keeps a save object as JSON in one PlayerPrefs string key.
	/// </summary>
	internal static class SavePrefs
	{
		static readonly JsonSerializerOptions options = CreateOptions();

		static JsonSerializerOptions CreateOptions()
		{
			JsonSerializerOptions result = new JsonSerializerOptions();
			result.IncludeFields = true;
			result.Converters.Add(new JsonStringEnumConverter());
			return result;
		}

		/// <summary>
		/// The object kept under key, or null when there is none.
		/// </summary>
		public static T Read<T>(string key) where T : class
		{
			if (!PlayerPrefs.HasKey(key))
			{
				return null;
			}
			string json = PlayerPrefs.GetString(key, string.Empty);
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			return JsonSerializer.Deserialize<T>(json, options);
		}

		public static void Write<T>(string key, T value)
		{
			PlayerPrefs.SetString(key, JsonSerializer.Serialize(value, options));
			PlayerPrefs.Save();
		}
	}
}
