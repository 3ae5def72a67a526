namespace Cysatec.Core.SaveSystem
{
	/// <summary>
	/// The player's settings. Changes are kept when Save() is called.
	/// </summary>
	public class SaveDataSettings
	{
		const string prefsKey = "SaveDataSettings";

		public bool invert;
		public float sensitivity = 1f;
		public bool automaticQuality = true;
		/// <summary>0..1, from the lowest to the full render scale.</summary>
		public float quality = 1f;

		/// <summary>
		/// The kept settings, or the defaults on the first start.
		/// </summary>
		public static SaveDataSettings Load()
		{
			SaveDataSettings settings = SavePrefs.Read<SaveDataSettings>(prefsKey);
			return settings ?? new SaveDataSettings();
		}

		public void SetInvert(bool value)
		{
			invert = value;
		}

		public void SetSensitivity(float value)
		{
			sensitivity = value;
		}

		public void SetAutomaticQuality(bool value)
		{
			automaticQuality = value;
		}

		public void SetQuality(float value)
		{
			quality = UnityEngine.Mathf.Clamp01(value);
		}

		public void Save()
		{
			SavePrefs.Write(prefsKey, this);
		}
	}
}
