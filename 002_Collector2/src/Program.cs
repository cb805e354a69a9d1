/*
 * Entry point of the notification settings screen. It opens a TCP channel to the collector service
 * and reads the machine list, group list, settings and session. It hands these to NotifyForm. Only
 * if the form closes with OK does it push all four back and call SetNotifyAddressToSendData. Any
 * exception, including an unreachable service, is logged and shown as a service-down message.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Windows.Forms;
using CollectorServiceApi;
using NotifyData;

namespace Collector2
{
    static class Program
    {
        /// <summary>
        /// 通知設定画面: サービスから設定を読み、OKでサービスへ転送する
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            NotifyUtil nu = new NotifyUtil();
            // Binding with SecurityMode.None, at the address returned by the shared service API
            // helper.
            ChannelFactory<ICollector> cf = new ChannelFactory<ICollector>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(CollectorServiceApiComm.GetAddress()));
            try
            {
                ICollector server = cf.CreateChannel();
                // Each getter fills an out parameter. All four are read before the form opens.
                server.GetNotifyMachineList(out List<NotifyMachineData> machineList);
                server.GetNotifyGroupList(out List<NotifyGroupData> groupList);
                server.GetNotifySettings(out NotifySettings settings);
                server.GetNotifySession(out NotifySession nSession);

                // The data goes in through properties and is read back from the same properties
                // once the form returns OK.
                NotifyForm form = new NotifyForm { machineList = machineList, groupList = groupList, settings = settings, nSession = nSession, nu = nu };
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The four setters run first; SetNotifyAddressToSendData is called last, after
                    // all four have been stored.
                    server.SetNotifyMachineList(form.machineList);
                    server.SetNotifyGroupList(form.groupList);
                    server.SetNotifySettings(form.settings);
                    server.SetNotifySession(form.nSession);
                    server.SetNotifyAddressToSendData();
                }
                cf.Close();
            }
            catch (Exception ex)
            {
                // サービスがダウンした場合
                nu.DoLog("Err func=Main " + ex.Message);
                MessageBox.Show(Properties.Resources.IDS_SVC_DWN, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
