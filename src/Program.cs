/*
 * Builds the default settings, lets positional command-line arguments replace them in order, then
 * runs Form1 with those settings.
 */
using System;
using System.Windows.Forms;

namespace DEMOAP2
{
    static class Program
    {
        //arguments: width height left top volume videoStandard inputSrc devId, each replacing one default
        [STAThread]
        static void Main(string[] args)
        {
            CDefalutSetting setting = new CDefalutSetting();
            // int.Parse throws on non-numeric text, so a bad argument ends the program before the
            // window opens. For example, "800 600" sets only the width and height.
            if (args.Length > 0) setting.m_nWidth = int.Parse(args[0]);
            if (args.Length > 1) setting.m_nHeight = int.Parse(args[1]);
            if (args.Length > 2) setting.m_nLeft = int.Parse(args[2]);
            if (args.Length > 3) setting.m_nTop = int.Parse(args[3]);
            if (args.Length > 4) setting.m_nVolume = int.Parse(args[4]);
            if (args.Length > 5) setting.m_nVideoStandard = int.Parse(args[5]);
            if (args.Length > 6) setting.m_nInputSrc = int.Parse(args[6]);
            if (args.Length > 7) setting.m_nDevId = int.Parse(args[7]);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1(setting));
        }
    }
}
