using Photon.Pun;

/// <summary>
/// The mode the local player takes in a game (player or spectator), chosen in the menus.
/// </summary>
public static class ModeSelector
{
    /// <summary>
    /// Sets the local player back to the default mode, player.
    /// </summary>
    public static void ResetModeSelection()
    {
        PlayerModeExtension.SetToPlayer(PhotonNetwork.LocalPlayer);
    }
}
