using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace StampApp
{
    public class Argument
    {
        public string[] args;
        public string pdfName;
        public List<string> nameList = new List<string>();
        public List<string> xmlList = new List<string>();
        public StampFlag stampFlag;

        /// <summary>
        /// Walks the arguments in order; with null or empty input the fields keep their defaults:
        /// pdfName null, empty lists and NoStamping as the enum's first value.
        /// </summary>
        public Argument(string[] args)
        {
            if(args == null || args.Length < 1)
            {
                return;
            }
            for(int i = 0;i < args.Length;i++)
            {
                string str = args[i];
                if ((str == "-stamp") || (str == "-s"))
                {
                    // Order-independent: a later PDF argument does not downgrade this to
                    // StampWDialog.
                    stampFlag = StampFlag.StampToPDF;
                    continue;
                }
                if ((str == "-name") || (str == "-n"))
                {
                    // A trailing name switch with no value shows a message, resets the PDF, names
                    // and flag, and stops parsing; xmlList keeps any entries already added.
                    if (i == (args.Length - 1))
                    {
                        MessageBox.Show("引数\"-name\"に指定がありません。");
                        pdfName = null;
                        nameList.Clear();
                        stampFlag = StampFlag.NoStamping;
                        break;
                    }
                    i++;
                    // Empty pieces are kept, so "a,,b" adds "a", "", "b".
                    string[] strArray = args[i].Split(new char[] { ',', ';', ' ' });
                    for (int j = 0; j < strArray.Length; j++)
                    {
                        nameList.Add(strArray[j]);
                    }
                    continue;
                }
                // Existing files with other extensions are skipped silently; a missing path shows
                // a message and parsing continues.
                if (File.Exists(str))
                {
                    if((Path.GetExtension(str).ToLower() == ".xml") && File.Exists(str))
                    {
                        xmlList.Add(str);
                    }
                    else if ((Path.GetExtension(str).ToLower() == ".pdf") && File.Exists(str))
                    {
                        // Each PDF overwrites the previous one, so the last one given is used.
                        pdfName = str;
                        if (stampFlag != StampFlag.StampToPDF)
                        {
                            stampFlag = StampFlag.StampWDialog;
                        }
                        continue;
                    }
                    continue;
                }
                MessageBox.Show("ファイル\"" + str + "\"がありません。");
            }
        }

        public enum StampFlag
        {
            NoStamping,
            StampWDialog,
            StampToPDF
        }
    }
}
