// Stand-in for Unity's KeyCode: the keyboard keys the game reads, with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        U = 117,
    }
}
