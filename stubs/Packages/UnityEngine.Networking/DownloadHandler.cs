// Stand-in for Unity's DownloadHandler: holds the body a web request received.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] Data { get; private set; }

        /// <summary>The body as UTF-8 text (empty before it arrived).</summary>
        public string text => Data == null ? "" : Encoding.UTF8.GetString(Data);

        /// <summary>Takes the received body. Returns an error message if it can't be used, else null.</summary>
        internal virtual string Receive(byte[] data)
        {
            Data = data;
            return null;
        }
    }
}
