// Stand-in for Unity's UnityWebRequestTexture: a GET request whose body is read as a texture.
namespace UnityEngine.Networking
{
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
        }
    }
}
