/*
 * Builds every file and folder path the program uses, all rooted at the current directory once
 * SetFolders has run. Before that call, the roots are empty or bare relative names, so every
 * derived path is relative. Instrument files sit under the group folder and then the serial
 * number. The archive and licence paths come from LicenseRoot.
 */
using System;
using System.IO;

namespace Configuration
{
  public static class Folders
  {
    /// <summary>
    /// Stays empty until SetFolders runs. Path.Combine then yields bare names such as
    /// "licence.isu", which resolve against the working directory at the moment of use.
    /// </summary>
    public static string LicenseRoot = "";

    public static string LogRoot = "";
     
    /// <summary>
    /// These defaults are relative names that SetFolders replaces with absolute paths.
    /// </summary>
    public static string TigerCubsRoot = "Corvus";
    public static string OptionsIniFile = "options.ini";
    public static string Updates = "Updates";

    /// <summary>
    /// Call once at start-up to set the folders in this class
    /// Folders are...
    /// TigerCubsRoot - All instrument folders are here
    /// OptionsIniFile - User preferences: do not delete!
    /// Updates - Program and Firmware updates
    /// 
    /// LogRoot - the current directory
    /// LicenseRoot - licence file is here; the current directory
    /// 
    /// </summary>
    public static void SetFolders()
    {
      //note - no trailing slashes!
      TigerCubsRoot = Path.Combine(Environment.CurrentDirectory, "Corvus");
      OptionsIniFile = Path.Combine(Environment.CurrentDirectory, "options.ini");
      Updates = Path.Combine(Environment.CurrentDirectory, "Updates");

      //no trailing slashes
      LogRoot = Environment.CurrentDirectory;
      LicenseRoot = Environment.CurrentDirectory;
    }

    /// <summary>
    /// Licence file is in the licence root folder
    /// </summary>
    public static string LicenseFile
    {
      get
      {
        return Path.Combine(LicenseRoot, "licence.isu");
      }
    }

    /// <summary>
    /// Download-Software-Firmware updates are here.
    /// </summary>
    public static string UpdatesFolder
    {
      get
      {
        return Updates;
      }
    }

    /// <summary>
    /// Files used to download firmware to cubs
    /// </summary>
    public static string FirmwareUpdatesFolder
    {
      get
      {
        return Path.Combine(Updates, "CubFirmware");
      }
    }

    public static string SensorsFile
    {
      get
      {
        // Resolves to TigerCubsRoot\Data\SensorTable.csv.
        return Path.Combine(TigerCubsRoot, Path.Combine("Data", "SensorTable.csv"));
      }
    }

    public static string GasTableFile
    {
      get
      {
        // Returns the Data folder itself, not a file inside it.
        return Path.Combine(TigerCubsRoot, @"Data");
      }
    }

    /// <summary>
    /// Archive folder is in the licence root folder
    /// </summary>
    public static string ArchiveFolder()
    {
      return Path.Combine(LicenseRoot, "Archive");
    }

    /// <summary>
    /// Create a new time-stamped folder inside the archive folder
    /// </summary>
    /// <returns></returns>
    public static string NewArchiveFolder()
    {
      DateTime now = DateTime.Now;
      // The timestamp has one-second resolution. Two calls within the same second return the same
      // folder, because the existence check skips creating it again.
      string folder = Path.Combine(ArchiveFolder(), now.ToString("yyyyMMdd HHmmss"));
      if (!Directory.Exists(folder))
        Directory.CreateDirectory(folder);
      return folder;
    }


    public static string GroupFolder(string group)
    {
      return Path.Combine(TigerCubsRoot, group);
    }

    public static string InstrumentFolder(string serialNo, string group)
    {
      // The order is group first, then serial number. For example, serial "123" in group "Group0"
      // gives Corvus\Group0\123.
      return Path.Combine(Path.Combine(TigerCubsRoot, group), serialNo);
    }

    public static string InstrumentConfig(string serialNo, string group)
    {
      return Path.Combine(InstrumentFolder(serialNo, group), "config.bin");
    }

    public static string InstrumentDatalog(string serialNo, string group)
    {
      return Path.Combine(InstrumentFolder(serialNo, group), "datalog.bin");
    }

    public static string InstrumentBumplog(string serialNo, string group)
    {
      return Path.Combine(InstrumentFolder(serialNo, group), "bumplog.bin");
    }

    public static string GetLastGroup()
    {
      // Reads options.ini from the current directory directly rather than through OptionsIniFile.
      // It uses the "Setting" section, which is separate from the "Preferences" section that
      // Preferences uses.
      string currentFolder = System.Environment.CurrentDirectory;
      string iniFile = System.IO.Path.Combine(currentFolder, "options.ini");
      // Returns "Group0" when the file or key is missing.
      return IniFile.IniReadString(iniFile, "Setting", "Group", "Group0");
    }
    public static void SetLastGroup(string group)
    {
      string currentFolder = System.Environment.CurrentDirectory;
      string iniFile = System.IO.Path.Combine(currentFolder, "options.ini");
      IniFile.IniWriteString(iniFile, "Setting", "Group", group);
    }
  }
}
