/*
 * Loads, checks and writes the single application licence. The licence is plain text made of
 * "key=value" lines and ends with a salted SHA-1 "Hash=" line. The singleton loads
 * Folders.LicenseFile on first access, so Folders.SetFolders must run before then. Load accepts
 * the text only if the hash matches and the holder and creation date are present; on any failure
 * it leaves the licence invalid with no features. FeatureEnabled looks up features by id, and
 * Serialize writes lines in the exact form Load parses back.
 */
using System;
using System.IO; 
using System.Xml.Serialization;
using System.Collections;
using log4net;

namespace Configuration
{
  /// <summary>
  /// This is a single instance of the Software Licence
  /// </summary>
  public class SoftwareLicence
  {
    private static readonly ILog log = LogManager.GetLogger(typeof(SoftwareLicence));

    /// <summary>
    /// Appended to the hashed text in both Load and Serialize, so the two stay consistent only
    /// while this value is shared.
    /// </summary>
    private static string _Salt = "<salt>";

    private static SoftwareLicence _instance = new SoftwareLicence();
    public static SoftwareLicence Instance { get { return _instance; } }

    /// <summary>
    /// If the file is missing or unreadable, the exception is swallowed and Features stays null,
    /// which FeatureEnabled and SetFeature check for.
    /// </summary>
    private SoftwareLicence()
    {
      // Load the feature file
      LoadFromFile("", Folders.LicenseFile);
    }


    public string LicenceHolder
    {
      get { return _LicenceHolder; }
    }

    public string LicenceHoldersName
    {
      get { return this._LicenceHoldersName; }
    }

    public string WhenCreated
    {
      get { return this._WhenCreated == null ? "" : this._WhenCreated; }
    }

    private string _LicenceHolder;
    private string _LicenceHoldersName;
    private string _UserId;
    private string _WhenCreated;
    /// <summary>
    /// Holds Feature objects. It is replaced by every call to Load or Create.
    /// </summary>
    public ArrayList Features;
    private bool _valid = false;

    public bool Valid()
    {
      return _valid;
    }

    public enum FeatureId
    {
      FY, //factory        - editing cub factory data
      LO, //logo           - editing cub configuration (logo) data
      SV, //service        - access to download software and firmware
      DV, // developer     - access to program log
      TS, // testing        - access for testing - disable CO2, H2S sensors
      FeatureThreeSensors,  // three-sensor monitors
      FeatureManualUpgrade, // upgrade from a chosen file
      CanUpdate,            // firmware update offered
      CL,                   // battery current reading
      ExtraTH,              // raw temperature/humidity
      RtcSet,               // setting the clock
      NoCalibNoConfig
    }

    public void LoadFromFile(string userId, string fileName)
    {
      try
      {
        // Reset first, so a missing file or a read error leaves the licence invalid without
        // reaching Load.
        _valid = false;
        // Create an instance of StreamReader to read from a file.
        StreamReader sr = new StreamReader(fileName);
        // Read the whole file.
        string fileData = sr.ReadToEnd();
        sr.Close();
        Load(userId, fileData);
      }
      catch (Exception)
      {
      }

    }

    public void Create(string userId, string name)
    {
      //create a data string
      _UserId = userId;
      // The holder is the userId argument. Create does not set _valid.
      _LicenceHolder = _UserId;
      _LicenceHoldersName = name;
      _WhenCreated = DateTime.Now.ToString();

      Features = new ArrayList();

      Feature f = new Feature("FY");
      f.name = "Factory";
      f.enabled = true;
      // Each default feature expires six months after creation, measured in UTC.
      f.ExpiryDate = DateTime.UtcNow.AddMonths(6);
      Features.Add(f);

      f = new Feature("LO");
      f.name = "Logo";
      f.enabled = true;
      f.ExpiryDate = DateTime.UtcNow.AddMonths(6);
      Features.Add(f);

      f = new Feature("SV");
      f.name = "Service";
      f.enabled = true;
      f.ExpiryDate = DateTime.UtcNow.AddMonths(6);
      Features.Add(f);

      string fileData = Serialize();
      // Writes to "licence.isu" in the current directory, not to Folders.LicenseFile.
      TextWriter tw = new StreamWriter("licence.isu");
      tw.Write(fileData);
      tw.Close();
    }

    /// <summary>
    /// This is super careful. IF ANYTHING IS WRONG the licence is left invalid and the features cleared.
    /// </summary>
    /// <param name="licenceData"></param>
    public void Load(string userId, string licenceData)
    {
      // Parsed values go into locals and are copied to fields only after every check passes.
      // Features and _UserId, however, change immediately.
      _valid = false;
      _UserId = userId;
      string LicenceHolder = "";
      string LicenceHoldersName = "";
      string WhenCreated = "";
      string md5 = "";
      Features = new ArrayList();

      try
      {
        string[] lines = licenceData.Split("\n".ToCharArray());
        int lineno = 0;
        string stuffToHash = "";
        foreach (string sline in lines)
        {
          // The text is split on '\n' and each line is stripped of '\r', so both line-ending
          // styles parse the same way.
          string line = sline.Trim("\r\n".ToCharArray());
          lineno++;
          // make sure everything but the "Hash=" line is included in the hashed string
          // we'll calculate the real Hash and compare it to the one in the file.
          // if they're not the same, something is very wrong!
          if (!line.StartsWith("Hash="))
          {
            // Each line is added before it is parsed, so the hash check covers only the lines
            // above the Hash line. For example, "LicenceHolder=A\nWhenCreated=W\nHash=h" is
            // checked against Hash("LicenceHolder=A\nWhenCreated=W\n", salt).
            stuffToHash = stuffToHash + line + "\n";
          }

          // now process the "var=value" pairs

          string[] parts = line.Split("=".ToCharArray());
          // A line with no '=' or more than one is skipped, though it still counts toward the
          // hash.
          if (parts.Length == 2) //if "var" "=" "value"
          {
            switch (parts[0])
            {
              case "LicenceHolder":
              // "SerialNo" is accepted as another name for the holder.
              case "SerialNo":
                LicenceHolder = parts[1];
                break;
              case "LicenceHoldersName":
                LicenceHoldersName = parts[1];
                break;
              case "WhenCreated":
                WhenCreated = parts[1];
                break;
              case "Feature":
                string[] fparts = parts[1].Split("|".ToCharArray());
                if (fparts.Length < 3) //if 'code' '|' 'name' '|' '1'
                {
                  log.Error("Invalid feature" + parts[1]);
                  throw new Exception("Invalid feature definition");
                }
                Feature f = new Feature(fparts[0]); // code
                f.name = fparts[1]; // name
                // Only the exact text "1" enables a feature.
                f.enabled = fparts[2] == "1"; // 0 or 1
                if (fparts.Length > 3)
                  f.ExpiryDate = DateTime.Parse(fparts[3]);
                else
                  f.ExpiryDate = DateTime.UtcNow.AddMonths(36);
                Features.Add(f);
                break;
              case "Hash":
                md5 = Crypt.Hash(stuffToHash, _Salt);
                // The comparison is exact, so the stored hash must be lowercase hex without
                // dashes.
                if (md5 != parts[1])
                {
                  log.Error("Invalid feature - md5 not match");
                  throw new Exception("Invalid license file");
                }
                break;
            }
          }
        }

        // end of data. It should be impossible to get here if the data has been tampered with
        // The way this whole system works, is: if we can interpret the data string without causing any
        // exceptions, and we can find all the required fields in the correct syntax etc, 
        // then the data can be trusted.
        if (md5 == "")
          throw new Exception("Missing Hash");

        if (LicenceHolder == "")
          throw new Exception("Missing IRN");

        if (WhenCreated == "")
          throw new Exception("Missing creation date");

        _LicenceHolder = LicenceHolder;
        _LicenceHoldersName = LicenceHoldersName;
        _WhenCreated = WhenCreated;
        _valid = true;


      }
      catch (Exception e)
      {
        log.Error("Exception processing feature file ", e);
        // Only the features and the valid flag are reset here. Holder, name and date keep their
        // earlier values.
        Features.Clear();
        //licenceData not valid
      }

    }


    /// <summary>
    /// The first feature whose id matches decides the result, even if it is disabled. The -d flag
    /// grants "DV" and the -t flag grants "TS" only when the licence does not list that id.
    /// </summary>
    public bool FeatureEnabled(string featureId)
    {
      if (Features != null)
      {
        foreach (Feature f in Features)
        {
          if (f.id == featureId)
          {
            return f.Enabled();
          }
        }
      }

      string[] args = System.Environment.GetCommandLineArgs();
      // args[0] is the program path, so this checks that at least one real argument was given.
      if (args.Length > 1)
      {
        if (IsDebugRun())
        {
          if (featureId == "DV")
            return true;
        }

        if (IsTestRun())
        {
          if (featureId == "TS")
            return true;
        }
      }

      return false; // DontCare
    }

    /// <summary>
    /// Changes only the in-memory feature and does nothing for an unknown id. Saving needs
    /// Serialize.
    /// </summary>
    public void SetFeature(string featureId, bool enabled, DateTime expiryDateUtc)
    {
      if (Features != null)
      {
        foreach (Feature f in Features)
        {
          if (f.id == featureId)
          {
            f.Set(enabled, expiryDateUtc);
            break;
          }
        }
      }
    }

    public bool FeatureEnabled(FeatureId featureId)
    {
      if (Features != null)
      {
        foreach (Feature f in Features)
        {
          // Matches on the enum name, for example FeatureId.SV matches id "SV".
          if (f.id == featureId.ToString())
          {
            return f.Enabled();
          }
        }
      }

      string[] args = System.Environment.GetCommandLineArgs();
      if (args.Length > 1)
      {
        if (IsDebugRun())
        {
          if (featureId == FeatureId.DV)
            return true;
        }

        if (IsTestRun())
        {
          if (featureId == FeatureId.TS)
            return true;
        }
      }

      return false; // DontCare
    }

    private bool IsDebugRun()
    {
      string[] args = Environment.GetCommandLineArgs();
      foreach (string s in args)
      {
        if (s == "-d")
          return true;
      }
      return false;
    }

    private bool IsTestRun()
    {
      string[] args = Environment.GetCommandLineArgs();
      foreach (string s in args)
      {
        if (s == "-t")
          return true;
      }
      return false;
    }

    /// <summary>
    /// Writes holder, name, date and feature lines, then the hash over all of them plus the salt.
    /// The final Hash line has no newline after it, which matches how Load builds its hashed text.
    /// </summary>
    public string Serialize()
    {
      // build hash candidate string

      string stuffToHash = "";
      // Writes _UserId, the value last passed to Load or Create, rather than the holder read from
      // the file.
      stuffToHash = stuffToHash + "LicenceHolder=" + _UserId + "\n";
      stuffToHash = stuffToHash + "LicenceHoldersName=" + _LicenceHoldersName + "\n";
      if (_WhenCreated == null)
      {
        // When no creation date is set, the current time is written but not stored, so each call
        // signs a different date.
        stuffToHash = stuffToHash + "WhenCreated=" + DateTime.Now.ToString() + "\n";
      }
      else
      {
        stuffToHash = stuffToHash + "WhenCreated=" + _WhenCreated + "\n";
      }
      if (Features != null)
      {
        foreach (Feature f in Features)
        {
          // Writes Enabled() rather than the raw flag, so an enabled but expired feature is saved
          // as "0" and reloads as disabled.
          stuffToHash = stuffToHash + "Feature=" + f.id + "|" + f.name + "|" + (f.Enabled() ? "1" : "0") + "|" + f.ExpiryDate.ToString() + "\n";
        }
      }
      // add Hash
      string md5 = Crypt.Hash(stuffToHash, _Salt);
      stuffToHash = stuffToHash + "Hash=" + md5;
      // Prints the full licence text, hash included, to the console.
      Console.WriteLine("file: " + stuffToHash);
      return stuffToHash;
    }

    /// <summary>
    /// Puts the licence text in a CDATA block inside a &lt;licence&gt; element next to the serial
    /// number. _UserId is inserted as is.
    /// </summary>
    public string SerializeAndWrap()
    {
      string result = "";
      result += "<licence>";
      result += "<serialNo>";
      result += _UserId;
      result += "</serialNo>";
      result += "<file><![CDATA[";
      result += Serialize();
      result += "]]></file>";
      result += "</licence>";
      return result;
    }
  }


}
