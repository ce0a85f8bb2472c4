/*
 * Provides preference key names and a process-wide, read-through cache over the "Preferences"
 * section of the options file. Values are stored as strings. The typed getters and setters convert
 * through ToString and Parse, and every write goes to both the cache and the file.
 */
using System.Collections.Generic;

namespace Configuration
{
  public class Preferences
  {
    public static readonly string ExportCSV = "ExportCSV";
    public static readonly string ExportCSVFolder = "ExportCSVFolder";
    public static readonly string DeleteData = "DeleteData";
    public static readonly string Upgrade = "Upgrade";
    public static readonly string SyncClock = "SyncClock";
    public static readonly string Recalibrate = "Recalibrate";
    public static readonly string RecalibrateAfterBump = "RecalibrateAfterBump";
    public static readonly string BumpTest = "BumpTest";
    public static readonly string BumpTestMin = "BumpTestMin";
    public static readonly string BumpTestMax = "BumpTestMax";
    public static readonly string HistoryAge = "HistoryAge";
    public static readonly string HistoryAgeEnable = "HistoryAgeEnable";
    public static readonly string BumpTestTime = "BumpTestTime";
    public static readonly string ZeroGasConnection = "ZeroGasConnection";
    public static readonly string SpanGasConnection = "SpanGasConnection";
    public static readonly string ZeroPurgeTime = "ZeroPurgeTime";
    public static readonly string SpanPurgeTime = "SpanPurgeTime";
    public static readonly string BumpPurgeTime = "BumpPurgeTime";
    public static readonly string BumpDelayTime = "BumpDelayTime";
    public static readonly string DoT90Test = "DoT90Test";
    public static readonly string T90TestMinTime = "T90TestMinTime";
    public static readonly string T90TestMaxTime = "T90TestMaxTime";
    public static readonly string CalibrationAgeHours = "CalibrationAgeHours";

    public static readonly string FeatureManageLogin = "FeatureManageLogin";
    public static readonly string FeatureManagePassword = "FeatureManagePassword";

    /// <summary>
    /// Shared by all callers and guarded by locking on itself. Once a key is cached, it is never
    /// read from the file again, so later edits to the file are not seen while the program runs.
    /// </summary>
    private static Dictionary<string, string> _cache = new Dictionary<string, string>();

    public static string Get(string key, string def)
    {
      lock (_cache)
      {
        if (_cache.ContainsKey(key))
        {
          return _cache[key];
        }
        else
        {
          string v = IniFile.IniReadString(Folders.OptionsIniFile, "Preferences", key, def);
          // The default is cached as well. A later call for the same key with a different default
          // still returns the first value.
          _cache.Add(key, v);
          return v;
        }
      }
    }

    public static bool GetBool(string key, bool def)
    {
      string v = Get(key, def.ToString());
      // bool.ToString writes "True" or "False", hence the case-insensitive comparison. Any other
      // stored text reads as false.
      return v.Equals("true", System.StringComparison.InvariantCultureIgnoreCase);
    }

    public static int GetInt(string key, int def)
    {
      string v = Get(key, def.ToString());
      // A stored value that is not an integer makes int.Parse throw a FormatException.
      return int.Parse(v);
    }

    public static double GetDouble(string key, double def)
    {
      string v = Get(key, def.ToString());
      // ToString and Parse both use the current culture, so stored doubles round-trip only under
      // the same culture settings.
      return double.Parse(v);
    }

    public static void Set(string key, string v)
    {
      lock (_cache)
      {
        if (_cache.ContainsKey(key))
          _cache[key] = v;
        else
          _cache.Add(key, v);

        // Runs inside the lock, so the cache and the file are updated together with respect to
        // other callers.
        IniFile.IniWriteString(Folders.OptionsIniFile, "Preferences", key, v);
      }
    }

    public static void Set(string key, bool v)
    {
      Set(key, v.ToString());
    }

    public static void Set(string key, int v)
    {
      Set(key, v.ToString());
    }

    public static void Set(string key, double v)
    {
      Set(key, v.ToString());
    }

  }
}
