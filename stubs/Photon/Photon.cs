// Stand-in for Photon Unity Networking (PhotonNetwork, PhotonView, PhotonPlayer, PhotonTargets,
// PhotonMessageInfo, PhotonStream, Photon.MonoBehaviour, ExitGames.Client.Photon.Hashtable): the
// local client and a game server in one process; PhotonServer is the host's side of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	/// <summary>A missing key reads as null.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { return TryGetValue(key, out object v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		/// <summary>The PhotonView on this object or its nearest parent.</summary>
		public PhotonView photonView
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<PhotonView>() is PhotonView v) return v;
				return null;
			}
		}
	}
}

public enum PhotonTargets { All, Others }

public class PhotonPlayer
{
	public int ID;
	public string name;
	public Hashtable customProperties = new Hashtable();

	public PhotonPlayer(int id, string name)
	{
		ID = id;
		this.name = name;
	}

	/// <summary>A null value removes the key.</summary>
	public void SetCustomProperties(Hashtable properties)
	{
		foreach (KeyValuePair<object, object> p in properties)
			if (p.Value == null) customProperties.Remove(p.Key);
			else customProperties[p.Key] = p.Value;
	}

	public static PhotonPlayer Find(int id) { return PhotonNetwork.playerList.FirstOrDefault(p => p.ID == id); }
}

public class PhotonMessageInfo
{
	public PhotonPlayer sender;
	public double timestamp;

	internal PhotonMessageInfo(PhotonPlayer sender)
	{
		this.sender = sender;
		timestamp = PhotonNetwork.time;
	}
}

public class PhotonStream
{
	public bool isWriting;
	internal List<object> values;
	int next;

	public PhotonStream(bool isWriting, params object[] values)
	{
		this.isWriting = isWriting;
		this.values = values.ToList();
	}

	public void SendNext(object value) { values.Add(value); }
	public object ReceiveNext() { return values[next++]; }
}

public class PhotonView : Component
{
	internal PhotonPlayer ownedBy;

	/// <summary>Views in a scene belong to the master client.</summary>
	public PhotonPlayer owner { get { return ownedBy ?? PhotonNetwork.masterClient; } }
	public bool isMine { get { return owner == PhotonNetwork.player; } }

	/// <summary>Runs at once when the targets take in the local player; what is bound for others goes to PhotonServer.sent.</summary>
	public void RPC(string method, PhotonTargets target, params object[] args)
	{
		PhotonServer.sent.Add((target.ToString(), this, method, args));
		if (target == PhotonTargets.All) Execute(method, PhotonNetwork.player, args);
	}

	public void RPC(string method, PhotonPlayer target, params object[] args)
	{
		if (target == PhotonNetwork.player) Execute(method, target, args);
		else PhotonServer.sent.Add((target.name, this, method, args));
	}

	/// <summary>Calls the [RPC] methods of that name on the view's object, adding a PhotonMessageInfo where the method takes one last.</summary>
	internal void Execute(string method, PhotonPlayer sender, object[] args)
	{
		foreach (UnityEngine.MonoBehaviour m in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToArray())
			for (Type t = m.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo f in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name != method || !f.IsDefined(typeof(RPC))) continue;
					ParameterInfo[] p = f.GetParameters();
					object[] call = p.Length == args.Length + 1 && p[p.Length - 1].ParameterType == typeof(PhotonMessageInfo)
						? args.Append(new PhotonMessageInfo(sender)).ToArray() : args;
					Engine.Call(() => f.Invoke(m, call));
				}
	}
}

public static class PhotonNetwork
{
	internal static Dictionary<string, List<PhotonPlayer>> rooms = new Dictionary<string, List<PhotonPlayer>>();
	internal static string room;
	internal static int lastID;

	public static bool connected { get; private set; }
	public static bool automaticallySyncScene;
	public static bool isMessageQueueRunning = true;
	public static PhotonPlayer player = new PhotonPlayer(0, "");
	public static bool inRoom { get { return room != null; } }
	public static int countOfRooms { get { return rooms.Count; } }
	/// <summary>Players online, the local one included.</summary>
	public static int countOfPlayers { get { return 1 + rooms.Values.Sum(r => r.Count(p => p != player)); } }
	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static PhotonPlayer[] playerList { get { return inRoom ? rooms[room].ToArray() : new[] { player }; } }
	/// <summary>The first player in the room.</summary>
	public static PhotonPlayer masterClient { get { return inRoom ? rooms[room][0] : player; } }
	public static bool isMasterClient { get { return masterClient == player; } }
	public static double time { get { return Time.time; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		connected = true;
		return true;
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		if (!connected || inRoom || rooms.ContainsKey(roomName)) return false;
		rooms[roomName] = new List<PhotonPlayer>();
		return JoinRoom(roomName);
	}

	/// <summary>Joins a room that exists; does nothing otherwise.</summary>
	public static bool JoinRoom(string roomName)
	{
		if (!connected || inRoom || !rooms.ContainsKey(roomName)) return false;
		player.ID = ++lastID;
		rooms[roomName].Add(player);
		room = roomName;
		Engine.Broadcast("OnJoinedRoom", false);
		return true;
	}

	public static void LoadLevel(string level) { Application.LoadLevel(level); }

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return Spawn(prefabName, player, position, rotation);
	}

	/// <summary>The views are owned before Awake runs.</summary>
	internal static GameObject Spawn(string prefabName, PhotonPlayer owner, Vector3 position, Quaternion rotation)
	{
		return Engine.Instantiate((GameObject)Resources.Load(prefabName), position, rotation, root =>
		{
			foreach (GameObject g in root.Tree())
				foreach (PhotonView v in g.components.OfType<PhotonView>()) v.ownedBy = owner;
		});
	}

	/// <summary>Each frame the views that the local player owns write their state.</summary>
	internal static void Serialize()
	{
		if (!inRoom) return;
		foreach (PhotonView v in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<PhotonView>()).Where(v => v.isMine).ToArray())
			PhotonServer.written[v] = PhotonServer.Stream(v, new PhotonStream(true)).values.ToArray();
	}
}

/// <summary>Host side: the other players and the server, for the example and the tests.</summary>
public static class PhotonServer
{
	/// <summary>RPCs bound for other players: target, view, method, arguments.</summary>
	public static List<(string target, PhotonView view, string method, object[] args)> sent = new List<(string, PhotonView, string, object[])>();
	/// <summary>What each owned view wrote in the last frame.</summary>
	public static Dictionary<PhotonView, object[]> written = new Dictionary<PhotonView, object[]>();

	/// <summary>A room that others made; the first player is its master client.</summary>
	public static void MakeRoom(string room, params string[] players)
	{
		PhotonNetwork.rooms[room] = players.Select(n => new PhotonPlayer(++PhotonNetwork.lastID, n)).ToList();
	}

	/// <summary>A remote player joins the local player's room.</summary>
	public static PhotonPlayer Join(string name)
	{
		PhotonPlayer p = new PhotonPlayer(++PhotonNetwork.lastID, name);
		PhotonNetwork.rooms[PhotonNetwork.room].Add(p);
		Engine.Broadcast("OnPhotonPlayerConnected", false, p);
		return p;
	}

	/// <summary>A remote player leaves; when it was the master client, the local player becomes master.</summary>
	public static void Leave(PhotonPlayer p)
	{
		List<PhotonPlayer> players = PhotonNetwork.rooms[PhotonNetwork.room];
		if (players[0] == p)
		{
			players.Remove(PhotonNetwork.player);
			players.Insert(1, PhotonNetwork.player);
		}
		players.Remove(p);
		Engine.Broadcast("OnPhotonPlayerDisconnected", false, p);
	}

	public static GameObject Instantiate(string prefabName, PhotonPlayer owner, Vector3 position)
	{
		return PhotonNetwork.Spawn(prefabName, owner, position, Quaternion.identity);
	}

	/// <summary>An RPC from a remote player reaches the view.</summary>
	public static void Rpc(PhotonPlayer sender, PhotonView view, string method, params object[] args)
	{
		view.Execute(method, sender, args);
	}

	/// <summary>Hands the view a stream: a reading one with the values, or a writing one that comes back filled.</summary>
	public static PhotonStream Stream(PhotonView view, PhotonStream stream)
	{
		foreach (UnityEngine.MonoBehaviour m in view.gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToArray())
			Engine.Send(m, "OnPhotonSerializeView", stream, new PhotonMessageInfo(view.owner));
		return stream;
	}
}
