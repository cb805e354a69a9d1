/*
 * Runs the collector as a Windows service. OnStart creates one CollectorCommServer, starts it, and
 * then hosts that instance as ICollector over net.tcp with security off, at the address and
 * endpoint given by CollectorServiceApiComm. OnStop stops the server and then closes the host.
 */
using System;
using System.ServiceModel;
using System.ServiceProcess;
using CollectorServiceApi;

namespace CollectorService
{
    /// <summary>
    /// 収集サービス: CollectorCommServerをICollectorとして公開する
    /// </summary>
    public class CollectorWinService : ServiceBase
    {
        private ServiceHost host;
        private CollectorCommServer server;

        public CollectorWinService()
        {
            ServiceName = "CollectorService";
        }

        static void Main()
        {
            ServiceBase.Run(new CollectorWinService());
        }

        protected override void OnStart(string[] args)
        {
            server = new CollectorCommServer();
            // Started before the host opens, so client calls arrive only after ServiceStart has
            // run.
            server.ServiceStart();
            host = new ServiceHost(server, new Uri(CollectorServiceApiComm.GetBaseAddress()));
            host.AddServiceEndpoint(typeof(ICollector), new NetTcpBinding(SecurityMode.None), CollectorServiceApiComm.GetEndpoint());
            host.Open();
        }

        protected override void OnStop()
        {
            // The null checks cover a stop after OnStart failed partway.
            if (server != null) server.ServiceStop();
            if (host != null) host.Close();
        }
    }
}
