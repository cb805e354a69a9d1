using System;
using System.Net;

namespace PelveRia
{
    /// <summary>
    /// 共通処理
    /// </summary>
    static class Common
    {
        /// <summary>
        /// The database server's address from the command line (the first argument written as an IP
        /// address); without one, dbIp keeps its default.
        /// </summary>
        public static void SetDbIpCmdArg(ref string dbIp)
        {
            string[] args = Environment.GetCommandLineArgs();
            IPAddress addr;
            for (int i = 1; i < args.Length; i++)
            {
                if (IPAddress.TryParse(args[i], out addr) && addr.ToString() == args[i])
                {
                    dbIp = args[i];
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 戻り値
    /// </summary>
    static class Constant
    {
        public const short EW_OK = 0;
    }

    /// <summary>
    /// NC種別とStarGateの戻り値
    /// </summary>
    static class NCR
    {
        public const short NcNormal = 0;

        // ncType: FANUC (1, 3) and Mitsubishi (2, 4), as MibeVio.Constants numbers them.
        public const short FS16i = 1;
        public const short FS18i_F = 3;
        public const short FS30i = 2;
        public const short FS31i = 4;

        // StarGate's FANUC status codes (Module1.MapErrorCode of the library's code).
        public const short EW_BUSY = 114;
        public const short EW_LENGTH = 116;
        public const short EW_INHIBITOPR = 119;
        public const short PM_MCRCV = 2;
        public const short PM_NOPRGPRM = 0;

        // StarGate's Mitsubishi status for a file in use.
        public const short EW_NOOPE = 609;
    }

    /// <summary>
    /// 処理結果 (MibeVio.Constants)
    /// </summary>
    static class Err
    {
        public const short Fanuc02 = 1902;
        public const short Fanuc03 = 1903;
        public const short Fanuc05 = 1905;
        public const short Fanuc06 = 1906;
        public const short Fanuc07 = 1907;
        public const short AppCancel = 1998;
        public const short SystemErr = 1999;
    }
}
