// Stand-in for the Input System's IInputActionCollection2: what a class generated from an actions asset implements.
namespace UnityEngine.InputSystem
{
    public interface IInputActionCollection2
    {
    }
}
