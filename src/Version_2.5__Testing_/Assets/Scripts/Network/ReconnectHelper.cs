/*
 * Holds one process-wide room code string, initially empty.
 */
using UnityEngine.SceneManagement;
using Photon.Pun;

public class ReconnectHelper
{
    public static string LastRoomCode = "";
}
