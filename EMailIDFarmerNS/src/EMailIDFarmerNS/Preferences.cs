using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EMailIDFarmerNS.Resources;

namespace EMailIDFarmerNS
{
    /// <summary>
    /// The user's settings. Only the "do not show again" choices are kept between runs; the trial
    /// state is never stored.
    /// </summary>
    internal class Preferences
    {
        /// <summary>True while the program is a trial; only a passed unlock clears it.</summary>
        internal bool _md = true;

        /// <summary>Per dialog id, true when the user chose not to see that dialog again.</summary>
        internal Dictionary<string, bool> _statefulWindowDictionary = new Dictionary<string, bool>();

        private static string FilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductResources.PrefDirPath, ProductResources.PrefFileName);
            }
        }

        /// <summary>
        /// Reads the saved choices; with no file yet there are none.
        /// </summary>
        internal static Preferences Load()
        {
            Preferences preferences = new Preferences();
            if (File.Exists(FilePath))
            {
                foreach (XElement window in XElement.Load(FilePath).Elements("StatefulWindow"))
                {
                    preferences._statefulWindowDictionary[(string)window.Attribute("Id")] = (bool)window.Attribute("DoNotShow");
                }
            }
            return preferences;
        }

        internal void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            new XElement("Preferences", this._statefulWindowDictionary.Select(entry =>
                new XElement("StatefulWindow", new XAttribute("Id", entry.Key), new XAttribute("DoNotShow", entry.Value)))).Save(FilePath);
        }
    }
}
