/*
 * Entry point: when the parsed arguments ask for stamping a PDF it runs the command-line path and
 * returns its result; otherwise it opens the editor window and returns 0.
 */
using System;
using System.Windows.Forms;

namespace StampApp
{
    static class StampApp
    {
        [STAThread]
        static int Main(string[] args)
        {
            Argument param = new Argument(args);
            if(param.stampFlag == Argument.StampFlag.StampToPDF) {
                // コマンドライン
                return Command.Stamping(param);
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new StampForm(param));
            return 0;
        }
    }
}
