using UnityEngine;


/// <summary>
/// Container class for info about a remote player
/// </summary>

public class FriendInfo
{
    /// <summary>name of the player</summary>
    public string Name { get; protected internal set; }

    /// <summary>online status of a player</summary>
    public bool IsOnline { get; protected internal set; }

    /// <summary>if player has room, that might be full</summary>
    public string Room { get; protected internal set; }

    /// <summary>valid if inside of a room</summary>
    public bool IsInRoom { get { return this.IsOnline && !string.IsNullOrEmpty(this.Room); } }

    public override string ToString()
    {
        // An online friend with no room prints "on master"; one in a non-empty room prints
        // "playing".
        return string.Format("{0}\t is: {1}", this.Name, !this.IsOnline ? "offline" : this.IsInRoom ? "playing" : "on master");
    }
}
