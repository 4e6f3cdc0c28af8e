// Stand-in for Unity's DownloadHandlerTexture: reads a received PNG or JPEG image as a Texture2D.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D _texture;

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return ((DownloadHandlerTexture)www.downloadHandler)._texture;
        }

        internal override string Receive(byte[] data)
        {
            base.Receive(data);
            Texture2D texture = new Texture2D(2, 2);
            if (!texture.LoadImage(data))
            {
                return "Failed to decode the image";
            }

            _texture = texture;
            return null;
        }
    }
}
