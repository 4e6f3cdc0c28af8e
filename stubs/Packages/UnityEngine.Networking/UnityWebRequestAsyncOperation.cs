// Stand-in for Unity's UnityWebRequestAsyncOperation: the yield-able sending of a web request.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }
}
