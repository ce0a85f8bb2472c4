/*
 * Keeps a list of upgrade packages found on disk and downloads newer ones announced by the web
 * service. ReadUpgradesFolders rebuilds the list from UpdatesFolder\<type name>\<version>\*.zip,
 * and GetNewVersion answers queries against it. CheckNewVersionAvailableOnWeb rescans, then on a
 * new thread asks WSClient about CorvusPC, CorvusFirmware and CorvusRadio. Any release not yet
 * listed is downloaded asynchronously into the same layout, and the completion handler adds it and
 * raises NewVersionDownloadedEvent. The scan, the web thread and the download callback all touch
 * _upgrades, so each access takes _synclock.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Upgrade
{
	public class UpgradeChecker
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(UpgradeChecker));
		object _synclock;
		List<UpgradeDetail> _upgrades;
		static UpgradeChecker _me = null;
		private UpgradeChecker()
		{
			_synclock = new object();
			_upgrades = new List<UpgradeDetail>();
		}
		public static UpgradeChecker GetChecker()
		{
			if (_me == null)
				_me = new UpgradeChecker();

			return _me;
		}

		/// <summary>
		/// Relies on the list being sorted ascending by version, so FindLast returns the highest
		/// match. For example, with CorvusPC entries 1.0, 1.2 and 2.0 and current 1.1 the result is
		/// 2.0, and with current 2.0 it is null.
		/// </summary>
		public UpgradeDetail GetNewVersion(WSClient.TigerSoftwareType type,Version current)
		{
			lock (_synclock)
			{
				if (_upgrades == null || _upgrades.Count == 0)
					return null;
				UpgradeDetail item = _upgrades.FindLast(delegate(UpgradeDetail d)
				{
					return (d.UpgradeType == type && d.version > current);
				});
				return item;
			}
		}
		/// <summary>
		/// Replaces the list outright, so an entry survives a rescan only if its folder still holds
		/// a zip.
		/// </summary>
		void ReadUpgradesFolders()
		{
			lock (_synclock)
			{
				_upgrades = new List<UpgradeDetail>();
				string _updatesfolder = Configuration.Folders.UpdatesFolder;
				if (Directory.Exists(_updatesfolder) == true)
				{
					string[] dirs = Directory.GetDirectories(_updatesfolder);
					foreach (string _s in dirs)
					{
						try
						{
							DirectoryInfo _dir = new DirectoryInfo(_s);
							// A top-level folder whose name is not a TigerSoftwareType member
							// throws here, and that whole folder is logged and skipped.
							WSClient.TigerSoftwareType filetype = (WSClient.TigerSoftwareType)Enum.Parse(typeof(WSClient.TigerSoftwareType),_dir.Name);
							string[] _subdirs = Directory.GetDirectories(_s);
							foreach (string _f in _subdirs)
							{
								UpgradeDetail detail = new UpgradeDetail();
								detail.UpgradeType = filetype;
								DirectoryInfo dirinfo = new DirectoryInfo(_f);
								detail.FileVersion = dirinfo.Name;
								FileInfo[] zip = dirinfo.GetFiles("*.zip");
								if (zip.Length > 0)
								{
									detail.ZipName = zip[0].FullName;
									detail.ReadReleaseNotes();
									_upgrades.Add(detail);
								}
							}
						}
						catch (Exception ex)
						{
							log.Error("Unexpected folder in Uprades " + _s + " : " + ex.Message);
						}
					}
				}
				if (_upgrades.Count > 0)
					_upgrades.Sort();
			}
		}
		public UpgradeDetail GetNewVersionDownloaded(WSClient.TigerSoftwareType type,Version current)
		{
			ReadUpgradesFolders();
			return GetNewVersion(type, current);
		}

		public void CheckNewVersionAvailableOnWeb()
		{
			ReadUpgradesFolders();
			Thread _thread = new Thread(CheckWeb);
			_thread.Name = "Check Web CorvusPC Update";
			_thread.Start();
		}
		void CheckWeb()
		{
			CheckWeb(WSClient.TigerSoftwareType.CorvusPC);
			CheckWeb(WSClient.TigerSoftwareType.CorvusFirmware);
			CheckWeb(WSClient.TigerSoftwareType.CorvusRadio);
		}
		/// <summary>
		/// Expects methodResponse/methodResult to begin with OK and a Software element with
		/// ReleaseNo, PathToRelease and ReleaseNotes. A missing node, a malformed version or a
		/// service failure lands in the catch and is only logged.
		/// </summary>
		void CheckWeb(WSClient.TigerSoftwareType filetype)
		{
			WSClient client = new WSClient();
			try
			{
				System.Xml.XmlNode t = client.CheckSoftwareUpdate((int)filetype);
				System.Xml.XmlDocument document = new System.Xml.XmlDocument();
				document.LoadXml(t.OuterXml);
				string response = document.SelectSingleNode("/methodResponse/methodResult").InnerText;
				if (response.StartsWith("OK"))
				{
					string newrelease = document.SelectSingleNode("/methodResponse/Software/ReleaseNo").InnerText;
					string url = document.SelectSingleNode("/methodResponse/Software/PathToRelease").InnerText;
					string notes = document.SelectSingleNode("/methodResponse/Software/ReleaseNotes").InnerText;
					string type = document.SelectSingleNode("/methodResponse/Software/SoftwareType").InnerText;
					Version newversion = new Version(newrelease);

					UpgradeDetail _webfile = null;
					lock (_synclock)
					{
						_webfile = _upgrades.Find(delegate(UpgradeDetail d)
						{
							return (d.UpgradeType == filetype  && d.version == newversion);
						});
					}
					// Downloads only when no listed package has this type and version, so a
					// release already on disk is not fetched again.
					if (_webfile == null)
						StartDownload(url, notes, newversion, filetype);

				}
				else
					log.ErrorFormat("Bad web response {0}", response);
			}
			catch(Exception ex)
			{
				log.Error("Web exception", ex);
			}
		}
		/// <summary>
		/// For example, CorvusPC, version 2.1.0 and a url ending in setup.zip give
		/// UpdatesFolder\CorvusPC\2.1.0\setup.zip. The release notes are written beside it first so
		/// ReadReleaseNotes finds them on later scans.
		/// </summary>
		void StartDownload(string url,string notes, Version vers,WSClient.TigerSoftwareType type)
		{
			WebClient _cl = new WebClient();
			_cl.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(cl_DownloadFileCompleted);
			Uri _u = new Uri(url);
			string _filename = Path.GetFileName(url);
			string _updatespath = Path.Combine(Configuration.Folders.UpdatesFolder, type.ToString());
			_updatespath = Path.Combine(_updatespath, vers.ToString());
			if (Directory.Exists(_updatespath) == false)
				Directory.CreateDirectory(_updatespath);
			StreamWriter _rel = new StreamWriter(Path.Combine(_updatespath, "releasenotes.txt"), false, Encoding.UTF8);
			_rel.Write(notes);
			_rel.Flush();
			_rel.Close();
			string _savefile = Path.Combine(_updatespath, _filename);
			if (File.Exists(_savefile) == true)
				File.Delete(_savefile);

			log.DebugFormat("Start download {0}", _filename);
			UpgradeDetail _detail = new UpgradeDetail();
			_detail.ReleaseNotes = notes;
			_detail.FileVersion = vers.ToString();
			_detail.ZipName = _savefile;
			_detail.UpgradeType = type;
			_cl.DownloadFileAsync(_u, _savefile,_detail);
		}
		void cl_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			if (e.Cancelled == true)
			{
				log.Error("Download cancelled");
				return;
			}
			// Deletes the whole version folder, notes included, so a later scan does not list a
			// partial package.
			if (e.Error != null)
			{
				log.Error("Download failed", e.Error);
				((UpgradeDetail)e.UserState).Delete();
				return;
			}
			UpgradeDetail _newversion = null;
			lock (_synclock)
			{
				_upgrades.Add((UpgradeDetail)e.UserState);
				_newversion = (UpgradeDetail)e.UserState;
				// Nested firmware and radio zips inside a CorvusPC package are unpacked into their
				// own type folders.
				if (_newversion.UpgradeType == WSClient.TigerSoftwareType.CorvusPC)
				{
					_newversion.ExtractFirmwares();
				}
			}
			OnNewVersionDownloadedEvent(_newversion);
		}
		public delegate void NewVersionDownloadedEventHandler(UpgradeDetail detail);
		public event NewVersionDownloadedEventHandler NewVersionDownloadedEvent;
		void OnNewVersionDownloadedEvent(UpgradeDetail detail)
		{
			if (NewVersionDownloadedEvent != null)
				NewVersionDownloadedEvent(detail);
		}
	}
}
