// Stand-in for PUN's RpcTarget: the clients an RPC goes to.
namespace Photon.Pun
{
    public enum RpcTarget
    {
        /// <summary>Everyone; this client executes it at once.</summary>
        All,

        /// <summary>Everyone else: nobody on this client.</summary>
        Others,

        /// <summary>Everyone, through the server: this client executes it when it comes back (next frame), offline at once.</summary>
        AllViaServer,
    }
}
