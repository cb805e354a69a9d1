using System;
using System.Windows.Forms;

namespace ApManager
{
    static class ApManagerProgram
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before the first window is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new RegistorForm());
        }
    }
}
