/*
 * Reads and writes single string values in Windows INI files through the Win32 profile functions
 * in kernel32. Both Folders and Preferences store their settings through it.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Configuration
{
  public class IniFile
  {
    [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
    private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

    [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
    private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

    public static void IniWriteString(string fileName, string Section, string Key, string Value)
    {
      // The Win32 return value is ignored, so a failed write is not reported.
      WritePrivateProfileString(Section, Key, Value, fileName);
    }
    public static string IniReadString(string fileName, string Section, string Key, string Default)
    {
      StringBuilder temp = new StringBuilder(255);
      // The buffer holds 255 characters, including the terminator, so longer stored values come
      // back cut short. The default is returned when the section or key is absent.
      GetPrivateProfileString(Section, Key, Default, temp, 255, fileName);
      return temp.ToString();
    }
  }
}
