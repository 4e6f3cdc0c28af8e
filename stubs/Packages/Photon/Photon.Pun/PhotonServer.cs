// Stand-in for the Photon Cloud's matchmaking: the rooms of an in-process server, by name, with their options.
// Created rooms live while someone (active or inactive) is in them, or while their EmptyRoomTtl is not 0
// (the time itself is not counted).
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    internal static class PhotonServer
    {
        private static readonly Dictionary<string, Room> Rooms = new Dictionary<string, Room>();

        private static System.Random _ids;

        static PhotonServer()
        {
            EngineLoop.Reset += Clear;
            Clear();
        }

        private static void Clear()
        {
            Rooms.Clear();
            // Reseeded on every engine reset, so generated room names repeat from the same first
            // one, unlike names made by Photon's servers.
            _ids = new System.Random(1);
        }

        /// <summary>A new id in Photon's form (a GUID), drawn from a seeded sequence so that runs repeat.</summary>
        internal static string NewId()
        {
            byte[] bytes = new byte[16];
            _ids.NextBytes(bytes);
            return new Guid(bytes).ToString();
        }

        /// <summary>Creates a room; null when one of that name exists. A null name gets a generated one.</summary>
        internal static Room CreateRoom(string name, RoomOptions options)
        {
            name = name ?? NewId();
            if (Rooms.ContainsKey(name))
            {
                return null;
            }

            Room room = new Room(name, options, false);
            Rooms[name] = room;
            return room;
        }

        internal static Room Find(string name)
        {
            Room room = null;
            if (name != null)
            {
                Rooms.TryGetValue(name, out room);
            }

            return room;
        }

        /// <summary>The first open, visible room with space, in order of creation.</summary>
        internal static Room FindRandom() => Rooms.Values.FirstOrDefault(r => r.IsOpen && r.IsVisible && !r.IsFull);

        internal static void RemoveIfEmpty(Room room)
        {
            if (room.IsEmpty && room.EmptyRoomTtl == 0 && Find(room.Name) == room)
            {
                Rooms.Remove(room.Name);
            }
        }
    }
}
