// Stand-in for the namespace of PUN's demo "Cockpit", which the game imports without using anything from it.
namespace Photon.Pun.Demo.Cockpit
{
    internal static class Cockpit
    {
    }
}
