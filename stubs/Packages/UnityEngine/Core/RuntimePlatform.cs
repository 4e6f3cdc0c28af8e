// Stand-in for Unity's RuntimePlatform: the platforms a desktop player runs on.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13,
    }
}
