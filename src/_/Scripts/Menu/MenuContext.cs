/*
 * A component that only holds a readable and writable room code string on its GameObject.
 */
using UnityEngine;


public class MenuContext : MonoBehaviour
{
    public string RoomCode{ get; set; }
}
