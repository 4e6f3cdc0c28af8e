/*
 * Holds the version name that GetVersion reads from the server's JSON reply.
 */
using System;

[Serializable]
public class VersionDTO
{
    public string name;
}
