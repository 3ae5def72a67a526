/*
 * Holds build version, date and brand strings in one asset, loaded lazily from Resources on first
 * access.
 */
using UnityEngine;

public class BuildData : ScriptableObject {

  private static BuildData _instance;
  public static BuildData Instance {
    get {
      if (_instance == null) {
        // Yields null if no matching asset loads, so later calls try again.
        _instance = Resources.Load("BuildData", typeof(BuildData)) as BuildData;
      }
      return _instance;
    }
  }

  public string bundleVersion;
  public string buildDate;
  public string brandType;
}
