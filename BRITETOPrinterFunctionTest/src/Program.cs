/*
 * Runs the printer function-test form with UI-thread exceptions routed to
 * CurrentProvider.ExceptionHandler, taking the mode from the first argument. The form runs inside
 * a loop that repeats while isRun is true, so setting isRun before the form closes relaunches it
 * after a one-second pause.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using BRITETO.Printer.Core;
using BRITETO.ProvideBase;

namespace BRITETO.Printer.FunctionTest
{
    static class Program
    {
        public const string CUSTOMER = "-Customer";
        public const string TECHNICAL = "-Technical";
        public const string FACTORY = "-Factory";
        public const string RAD = "-RAD";
        /// <summary>
        /// Read only after each form closes; true starts another FormFunctionTest with the same
        /// args.
        /// </summary>
        public static bool isRun = false;
        public static bool isUS = false;
        public static bool isBRITETOPrinterTest = true;
        /// <summary>
        /// Holds args[0] verbatim, for example "-Factory"; stays empty when no argument is given.
        /// </summary>
        public static string ProgramType = "";

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // "-IOTest" is recognized at any argument position and clears isBRITETOPrinterTest.
            for(int i=0;i<args.Length;i++)
            {
                if(args[i]=="-IOTest")
                {
                    isBRITETOPrinterTest = false;
                    break;
                }
            }
            
            do 
            {
                if (args != null && args.Length > 0)
                {
                    ProgramType = args[0];
                }
                // Set before each form is built so every run sees the DorbeRix company.
                Printer.Core.Standard.company = Printer.Core.OemCompany.DorbeRix;
                Application.Run(new FormFunctionTest(args));
                Thread.Sleep(1000);
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            }while(isRun);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            CurrentProvider.ExceptionHandler.ProcessException(sender,e.Exception);
        }
    }
}
