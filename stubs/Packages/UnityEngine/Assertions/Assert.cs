// Stand-in for Unity's UnityEngine.Assertions namespace, which the game imports and calls nothing of.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
