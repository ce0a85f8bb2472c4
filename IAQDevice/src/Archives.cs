/*
 * Holds the list of archives found under the archive folder. LoadFromDisk scans each subfolder for
 * archive.xml, deserializes it, sets its path and calls PostRead, then replaces Info with the
 * results ordered by Date. Delete removes both the folder on disk and the list entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Configuration;
using log4net;

namespace IAQDevice
{
    public class Archives
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(Archives));

        public List<ArchiveInfo> Info { get; private set; }

        public Archives()
        {
            Info = new List<ArchiveInfo>();
        }

        public void LoadFromDisk()
        {
            List<ArchiveInfo> temp = new List<ArchiveInfo>();

            string setsPath = Folders.ArchiveFolder();
            if (Directory.Exists(setsPath))
            {
                string[] dirs = Directory.GetDirectories(setsPath);
                foreach (string archiveFolder in dirs)
                {
                    string fullPath = Path.Combine(setsPath, archiveFolder);
                    ArchiveInfo info = LoadArchiveInfo(Path.Combine(fullPath, "archive.xml"));
                    if (info != null)
                    {
                        info.FilePath = fullPath;
                        // An exception from PostRead, such as a missing data.bin, leaves
                        // LoadFromDisk early. Info then stays as it was, because it is only
                        // replaced at the end.
                        info.PostRead();
                        temp.Add(info);
                    }
                }
            }
            // Ordered oldest first; an archive whose XML has no date keeps DateTime.MinValue and
            // sorts to the front.
            Info = temp.OrderBy(f => f.Date).ToList<ArchiveInfo>();

        }

        public void Delete(int index)
        {
            // An index out of range is ignored. The folder is deleted before the entry is removed,
            // so if the delete throws, the entry stays in Info.
            if ((index >= 0) && (index < Info.Count))
            {
                string path = Info[index].FilePath;
                Directory.Delete(path, true);
                Info.RemoveAt(index);
            }
        }

        /// <summary>
        /// Returns null both when archive.xml is missing and when deserialization fails (after
        /// logging), and LoadFromDisk skips null results.
        /// </summary>
        private ArchiveInfo LoadArchiveInfo(string filename)
        {
            if (!File.Exists(filename))
            {
                log.Debug("ArchiveInfo " + filename + " not found");
                return null;
            }

            TextReader reader = null;
            try
            {
                reader = new StreamReader(filename);
                XmlSerializer serializer = new XmlSerializer(typeof(ArchiveInfo));
                return (ArchiveInfo)serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                log.Error("Error deserializing ArchiveInfo " + filename, ex);
            }
            finally
            {
                if (reader != null) reader.Close();
            } //try
            return null;
        }
    }
}
