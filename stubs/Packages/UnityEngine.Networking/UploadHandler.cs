// Stand-in for Unity's UploadHandler: the body a web request sends.
namespace UnityEngine.Networking
{
    public abstract class UploadHandler
    {
        internal byte[] Data { get; set; }

        /// <summary>The Content-Type sent when the request sets none.</summary>
        internal string ContentType { get; set; }
    }
}
