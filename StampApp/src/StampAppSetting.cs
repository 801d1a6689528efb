/*
 * Holds the stamp application's settings and keeps two of them as XML in a per-user file. The
 * constructor that takes an extension builds the file path from the executable name and that
 * extension, and creates the folder if it is missing. It then reads back either lastStampSetting
 * (for "sf") or lastPdf (for "pf"). Save rebuilds the whole document from lastStampSetting and
 * lastPdf alone, so this code does not write the other fields.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;

namespace StampApp {
    [XmlRoot("StampApplication", IsNullable = false)]
    public class StampAppSetting {
        public string appHomeFolder;
        public string userFontFolder;
        public string licenseKey;
        public int viewingDpi = 72;
        public int printingDpi = 150;
        public int stampSizeMode = 0;
        public string PATH;
        public string lastStampSetting;
        public string lastPdf = "";
        public bool useFontNameOnly = false;
        public string lastImgData = "";
        // 押印画面 (PF)
        public int pdfSizeMode = 0;
        public int width = 0;
        public int height = 0;
        public int layer = 0;
        public string annotCreator = "";
        public string annotTitle = "";

        /// <summary>
        /// XmlSerializer, which the XmlRoot attribute serves, needs a public parameterless
        /// constructor.
        /// </summary>
        public StampAppSetting()
        {}

        public StampAppSetting(String ext) {
            string apName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            string fileName = apName + "." + ext;
            // For an executable StampApp.exe and ext "sf", this gives StampApp.sf inside the local
            // user application data folder.
            PATH = Application.LocalUserAppDataPath + @"/" + fileName;
            string dir = Path.GetDirectoryName(PATH);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

            if (File.Exists(PATH)) {
                XmlData xml = new XmlData(PATH);
                if (xml.Exist) {
                    XmlElement xe = xml.documentElement as XmlElement;
                    // The two checks are independent and at most one can match, so any other ext
                    // loads nothing.
                    if (ext == "sf") {
                        lastStampSetting = xml.ElementValue(xe, "lastStampSetting");
                    } if (ext == "pf") {
                        lastPdf = xml.ElementValue(xe, "lastPdf");
                    }
                }
            }
        }

        public void Save() {
            // The parameterless constructor never sets PATH, so such an instance never writes.
            if (PATH == null || PATH.Length <= 0) return;
            string apName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            XmlDocument document = new XmlDocument();

            XmlElement root = document.CreateElement(apName);
            document.AppendChild(root);

            // Null or empty values are left out, so an "sf" instance writes only lastStampSetting
            // unless lastPdf was assigned.
            if (lastStampSetting != null) {
                if (lastStampSetting.Length > 0) {
                    XmlElement xe = document.CreateElement("lastStampSetting");
                    xe.InnerText = lastStampSetting;
                    root.AppendChild(xe);
                }
            }

            if (lastPdf != null) {
                if (lastPdf.Length > 0) {
                    XmlElement xe = document.CreateElement("lastPdf");
                    xe.InnerText = lastPdf;
                    root.AppendChild(xe);
                }
            }

            // This replaces the whole file each time.
            document.Save(PATH);
        }
    }
}
