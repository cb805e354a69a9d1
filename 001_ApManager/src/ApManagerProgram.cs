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

            // The Collector application's licence (app id 1), checked before the form reads it.
            LicenseCntroller licCnt = new LicenseCntroller(1, "Collector");
            licCnt.CheckLicense(out LicenseStatus licSts);
            Application.Run(new RegistorForm(licCnt));
        }
    }
}
