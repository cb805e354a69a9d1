/*
 * Shared helpers for the notification screen. One appends timestamped lines to a log under the
 * common application data folder; the other splits a comma- or space-separated address string into
 * list entries.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Collector2
{
    /// <summary>
    /// 通知設定画面の共通処理(ログ、アドレス分割)
    /// </summary>
    public class NotifyUtil
    {
        // ログ出力(共通ｱﾌﾟﾘﾃﾞｰﾀ\Star Norberia\SMOOSS-i\Log\Notify.log)
        public void DoLog(string msg)
        {
            try
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    Constants.FldrNameCo, Constants.FldrNameApp, Constants.FldrNameLog);
                // CreateDirectory does nothing when the folder already exists. The catch below
                // swallows any failure, so logging cannot interrupt the screen.
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, NotifyDefine.FILENAME_LOG + ".log"),
                    DateTime.Now.ToString(Constants.LogStyleDateTime) + msg + Environment.NewLine);
            }
            catch { }
        }

        // カンマ、スペース区切りのアドレスをリストに追加
        public void SpritStringCommaSpace(string str, ref List<string> list)
        {
            // RemoveEmptyEntries drops the gaps between separators, so "a@x, b@y" adds two
            // entries, not three.
            foreach (string s in str.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(s);
            }
        }
    }
}
