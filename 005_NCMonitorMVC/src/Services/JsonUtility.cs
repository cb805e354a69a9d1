/*
 * Converts between objects and JSON text with DataContractJsonSerializer, using UTF-8 bytes in a
 * memory stream in both directions.
 */
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;

namespace NCMonitorMVC.Services
{
    public static class JsonUtility
    {
        public static T Deserialize<T> (string message)
        {
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(message)))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(ms);
            }
        }

        /// <summary>
        /// The serializer is built from the runtime type of graph, so a null graph throws at
        /// GetType.
        /// </summary>
        public static string Serialize (object graph)
        {
            using (var ms = new MemoryStream())
            {
                new DataContractJsonSerializer(graph.GetType()).WriteObject(ms, graph);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}
