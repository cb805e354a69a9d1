using System;
using System.ServiceModel;
using System.ServiceProcess;
using MibeVio;
using StarGate;

namespace PelveRia
{
    /// <summary>
    /// 通信サービス (Windows service): hosts the single CncCommServer at MibeVio's address.
    /// </summary>
    public class PelveRiaService : ServiceBase
    {
        ServiceHost host;

        public PelveRiaService()
        {
            ServiceName = "PelveRia";
        }

        /// <summary>
        /// The host as the service builds it: the one server instance, NetTcp without security, the
        /// endpoint named by CncCommService.
        /// </summary>
        public static ServiceHost CreateHost(CncCommServer server)
        {
            ServiceHost h = new ServiceHost(server, new Uri(CncCommService.GetBaseAddress()));
            h.AddServiceEndpoint(typeof(ICncComm), new NetTcpBinding(SecurityMode.None), CncCommService.GetEndpoint());
            return h;
        }

        protected override void OnStart(string[] args)
        {
            host = CreateHost(new CncCommServer());
            host.Open();
        }

        protected override void OnStop()
        {
            if (host != null)
            {
                host.Close();
                host = null;
            }
            SG.UninitializeSG();
        }
    }

    static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new PelveRiaService() });
        }
    }
}
