/*
 * Photon callback component with no members of its own.
 */
using Photon.Pun;
using UnityEngine;

public class BotOptions : MonoBehaviourPunCallbacks
{
}
