/*
 * Describes one upgrade package, a zip inside a version folder, and the file operations on it. The
 * version property parses FileVersion on every read. CompareTo compares the same parsed versions,
 * so sorting a list of details gives ascending versions. ReadReleaseNotes and Delete both work on
 * the folder holding ZipName, while Unzip, Start and ExtractFirmwares each read the zip and
 * extract it to a different place.
 */
using Ionic.Zip;
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
namespace Upgrade
{
	public class UpgradeDetail : IComparable
	{
		public WSClient.TigerSoftwareType UpgradeType { get; set; }
		public string FileVersion { get; set; }
		public string ZipName { get; set; }
		public string UnzipPath { get; set; }
		public Version version { get { return new Version(FileVersion); } }
		public string ReleaseNotes { get; set; }
		private static readonly ILog log = LogManager.GetLogger(typeof(UpgradeDetail));

		/// <summary>
		/// Falls back to a fixed message when releasenotes.txt is missing or unreadable.
		/// </summary>
		public void ReadReleaseNotes()
		{
			try
			{
				string filepath = Path.GetDirectoryName(ZipName);
				filepath = Path.Combine(filepath, "releasenotes.txt");
				using (StreamReader reader = new StreamReader(filepath))
				{
					ReleaseNotes = reader.ReadToEnd();
				}
			}
			catch (Exception)
			{
				ReleaseNotes = "Release notes not found";
			}
		}
		public void Delete()
		{
			try
			{
				string deletepath = Path.GetDirectoryName(ZipName);
				Directory.Delete(deletepath, true);
			}
			catch (Exception)
			{
				log.Error("Exception deleting " + ZipName);
			}
		}
		/// <summary>
		/// Keeps the last .bin entry other than upgrader.bin. For entries upgrader.bin and main.bin
		/// the result is ...\Update\main.bin; with no such entry it is the Update folder itself.
		/// </summary>
		public string Unzip()
		{
			string path = "";

			string unzippath = Path.Combine(Path.GetDirectoryName(ZipName), "Update");
			using (ZipFile zipFile = ZipFile.Read(ZipName))
			foreach (var item in zipFile)
			{
				item.Extract(unzippath, ExtractExistingFileAction.OverwriteSilently);
				if (item.FileName.EndsWith(".bin") == true && item.FileName.EndsWith("upgrader.bin", StringComparison.InvariantCultureIgnoreCase) == false)
					path = item.FileName;
			}
			UnzipPath = Path.Combine(unzippath, path);
			return UnzipPath;
		}
		/// <summary>
		/// Unpacks the whole package into LiveUpdate beside the running assembly and launches
		/// Upgrader.exe from there.
		/// </summary>
		public void Start()
		{
			string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			path = Path.Combine(path, "LiveUpdate");
			using (ZipFile zipFile = ZipFile.Read(ZipName))
			foreach (var item in zipFile)
			{
				item.Extract(path, ExtractExistingFileAction.OverwriteSilently);
			}
			log.InfoFormat("Upgrading to {0}", FileVersion);
			Process.Start(Path.Combine(path, "Upgrader.exe"));
		}
		public void ExtractFirmwares()
		{
			/*
			 * extract the firmware from the zip file and make it easier to get
			 * to when performing upgrades
			 */
			using (ZipFile _master = ZipFile.Read(ZipName))
			foreach (var item in _master)
			{
				// Only top-level entries named radio.zip or firmware.zip, in any letter case, are
				// handled. Each is copied out, its entries are extracted into that type's folder,
				// overwriting earlier files, and the inner zip copy is deleted.
				string exportpath = "";
				if (item.FileName.ToLower() == "radio.zip")
				{
					// save to updates folder, ignore version numbers
					exportpath = Path.Combine(Configuration.Folders.UpdatesFolder, WSClient.TigerSoftwareType.CorvusRadio.ToString());
					item.Extract(exportpath, ExtractExistingFileAction.OverwriteSilently);
					string fullname = Path.Combine(exportpath, "radio.zip");
					using (ZipFile zip1 = ZipFile.Read(fullname))
					{
						foreach (var entry in zip1)
						{
							entry.Extract(exportpath, ExtractExistingFileAction.OverwriteSilently);
						}
					}
					File.Delete(fullname);
				}
				if (item.FileName.ToLower() == "firmware.zip")
				{
					exportpath = Path.Combine(Configuration.Folders.UpdatesFolder, WSClient.TigerSoftwareType.CorvusFirmware.ToString());
					item.Extract(exportpath, ExtractExistingFileAction.OverwriteSilently);
					string fullname = Path.Combine(exportpath, "firmware.zip");
					using (ZipFile zip1 = ZipFile.Read(fullname))
					{
						foreach (var entry in zip1)
						{
							entry.Extract(exportpath, ExtractExistingFileAction.OverwriteSilently);
						}
					}
					File.Delete(fullname);
				}
			}
		}

		/// <summary>
		/// A FileVersion that does not parse, or an argument that is not an UpgradeDetail, is
		/// logged and counted as equal.
		/// </summary>
		public int CompareTo(object obj)
		{
			try
			{
				Version a = new Version(FileVersion);
				Version b = new Version(((UpgradeDetail)obj).FileVersion);
				return a.CompareTo(b);
			}
			catch(Exception ex)
			{
				log.ErrorFormat("Exception in decode versions: {0}",ex.Message);
				return 0;
			}
		}
	}
}
