using System;
using System.IO;
using PDFTools.PDFStructure;

namespace StampApp
{
    /// <summary>
    /// Stamping from the command line, without a window: the settings file's stamp goes onto the
    /// PDF and is saved beside it as &lt;name&gt;_Stamped.pdf. Reports go to standard error and
    /// the exit code tells the result.
    /// </summary>
    public static class Command
    {
        public const int OK = 0;
        public const int ERR_ARGUMENT = 1;
        public const int ERR_LICENSE = 2;
        public const int ERR_SETTING = 3;
        public const int ERR_PDF = 4;
        public const int ERR_STAMP = 5;

        public static int Stamping(Argument param)
        {
            if (param.pdfName == null) {
                Console.Error.WriteLine("押印するPDFファイルが指定されていません。");
                return ERR_ARGUMENT;
            }
            if (param.xmlList.Count < 1) {
                Console.Error.WriteLine("スタンプ設定ファイル(*.xml)が指定されていません。");
                return ERR_ARGUMENT;
            }

            // License Check & Init //
            Stamper stm = new Stamper();
            StampAppSetting SAS = new StampAppSetting();
            if (stm.Initialize(SAS.licenseKey) != (int)Erresult.ERR_OK) {
                Console.Error.WriteLine("ライセンスキーが不正です。(エラー {0})", stm.GetLicenseError());
                return ERR_LICENSE;
            }
            try {
                return Stamping(stm, param);
            }
            finally {
                stm.Uninitialize();
            }
        }

        /// <summary>
        /// The work behind the licence check, on an initialised engine. The last settings file is
        /// used, as the window does, and each name replaces the text at the same index.
        /// </summary>
        public static int Stamping(Stamper stm, Argument param)
        {
            string xmlFile = param.xmlList[param.xmlList.Count - 1];
            XmlData xml = new XmlData(xmlFile);
            if (xml.StampCount < 1) {
                Console.Error.WriteLine("スタンプ設定データにスタンプ指定がありません: " + xmlFile);
                return ERR_SETTING;
            }
            StampData stmData = new StampData();
            xml.StampData(stmData);
            for (int i = 0; i < param.nameList.Count && i < stmData.text.Length; i++) {
                stmData.text[i].text = param.nameList[i];
            }

            if (stm.OpenDoc(param.pdfName, "") != (int)Erresult.ERR_OK) {
                Console.Error.WriteLine("PDFファイルを開けません: " + param.pdfName);
                return ERR_PDF;
            }
            string stampedPdf = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(param.pdfName)),
                                             Path.GetFileNameWithoutExtension(param.pdfName) + "_Stamped.pdf");
            int result = stm.PaintStampData(stmData.CreateXml(false));
            if (result == (int)Erresult.ERR_OK) result = stm.SavePDF(stampedPdf);
            stm.CloseDoc();
            if (result != (int)Erresult.ERR_OK) {
                Console.Error.WriteLine("押印できません。(エラー {0})", result);
                return ERR_STAMP;
            }
            Console.Error.WriteLine("押印しました: " + stampedPdf);
            return OK;
        }
    }
}
