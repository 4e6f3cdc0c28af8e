// Stand-in for Unity's UploadHandlerRaw: sends the given bytes as the request body.
namespace UnityEngine.Networking
{
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            Data = data;
            ContentType = "application/octet-stream";
        }
    }
}
