/*
 * Starts a server with Unity's legacy networking, registers it with the master server and keeps
 * the list of player names. Once the server is up, the host's own ship is spawned and its name
 * registered. Names are added and removed through RPCs, and each change is announced to every peer
 * through ShowConsoleMessage. On the server only, holding Tab draws a scoreboard of the names.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleServer : MonoBehaviour
{
	public SimpleNetworkMenu networkMenu;
	public SimpleMissionManager missionManager;
	
	private List<string> playerList = new List<string>();
	
	
	public void StartServer(string typeName, string gameName, int playerLimit, int port)
	{	
		// One slot is taken off because the host is a player too, so a limit of 32 allows 31
		// incoming connections; NAT is used only when the machine has no public address.
		Network.InitializeServer(playerLimit-1, port, !Network.HavePublicAddress());
		MasterServer.RegisterHost(typeName, gameName);
	}
	
	void OnServerInitialized()
	{
		missionManager.SpawnPlayer();
		// This is a direct local call, so the host's name goes into the local list and the join
		// message is still broadcast.
		RegisterPlayerName(networkMenu.defaultPlayerName);
	}
	
	// When quitting server...
	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		// If we are not the server it doesn't matter to us.
		if (!Network.isServer)
		{
			return;
		}
		
		// Determine if we have dropped or disconnected...
		if (info == NetworkDisconnection.LostConnection)
		{
			SimpleConsoleController.Print("Your server <b>dropped</b>");
		}
		else
		{
			SimpleConsoleController.Print("You <b>left</b> the game");
		}
	}
		
	void OnGUI()
	{
		if (!Network.isServer)
		{
			return;
		}
		
		// Functions for the server...
		
		// Check for if the user pressed Tab...
		if (Input.GetKey(KeyCode.Tab))
		{
			// Draws a 400x600 panel centred on the screen, so rows are placed relative to its
			// top-left corner.
			GUI.BeginGroup(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 300, 400, 600));
			GUI.Box(new Rect(0, 0, 400, 20), string.Empty);
			GUI.Label(new Rect(10, 0, 290, 20), "Player");
			GUI.Label(new Rect(300, 0, 50, 20), "Kills");
			GUI.Label(new Rect(350, 0, 50, 20), "Deaths");
			for (int i = 0; i < playerList.Count; i++)
			{
				// Each row sits 25 pixels below the previous one; row i=2 starts at y=75, below
				// the header at y=0.
				GUI.Box(new Rect(0, 25 + (i*25), 400, 20), string.Empty);
				GUI.Label(new Rect(10, 25 + (i*25), 290, 20), playerList[i]);
				GUI.Label(new Rect(300, 25 + (i*25), 50, 20), "0");
				GUI.Label(new Rect(350, 25 + (i*25), 50, 20), "0");
			}
			GUI.EndGroup();
		}
	}

	void Update()
	{
		if (!Network.isServer)
		{
			return;
		}
	}
	
	[RPC]
	void ShowConsoleMessage(string text)
	{
		SimpleConsoleController.Print(text);
	}
	
	[RPC]
	void RegisterPlayerName(string playerName)
	{
		playerList.Add(playerName);
		networkView.RPC("ShowConsoleMessage", RPCMode.All, "<b>" + playerName + "</b> has joined the game");
	}
	
	[RPC]
	void UnregisterPlayerName(string playerName)
	{
		// Names may be duplicated in the list, so only the first match is removed, and an unknown
		// name changes nothing and sends no message.
		string playerNameToRemove = null;
		
		foreach (string listPlayerName in playerList)
		{
			if (listPlayerName == playerName)
			{
				playerNameToRemove = listPlayerName;
				break;
			}
		}
		
		if (playerNameToRemove != null)
		{
			playerList.Remove(playerNameToRemove);
			networkView.RPC("ShowConsoleMessage", RPCMode.All, "<b>" + playerNameToRemove + "</b> has left the game");
		}
	}
	
	[RPC]
	void RequestPlayerList(NetworkMessageInfo info)
	{
		foreach (string listPlayerName in playerList)
		{
			// Each name is sent only to the peer that asked, as one ReceivePlayerName call per
			// name.
			networkView.RPC("ReceivePlayerName", info.sender, listPlayerName);
		}
	}
}
