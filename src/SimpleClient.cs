/*
 * Client side of a session using Unity's legacy Network API. ConnectToServer starts the
 * connection. On success the client spawns the local player through the mission manager and sends
 * the menu's default player name to the server by RPC. Holding Tab shows a scoreboard: pressing it
 * clears the list and asks the server for names, which arrive one at a time through
 * ReceivePlayerName, and releasing it clears the list. Connection failures and disconnects are
 * reported through SimpleConsoleController.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleClient : MonoBehaviour {
    public SimpleNetworkMenu networkMenu;
    public SimpleMissionManager missionManager;
        
    private List<string> playerList = new List<string>();
        
    
    public void ConnectToServer(HostData hostData) {
        // The outcome arrives later through OnConnectedToServer or OnFailedToConnect.
        Network.Connect(hostData);
    }
        
    void OnFailedToConnect() {
        SimpleConsoleController.Print("<b>Failed</b> to connect to the server");
    }
        
    void OnConnectedToServer() {
        // The player is spawned before the name is sent to the server.
        missionManager.SpawnPlayer();
        networkView.RPC("RegisterPlayerName", RPCMode.Server, networkMenu.defaultPlayerName);
    }
        
    void OnDisconnectedFromServer(NetworkDisconnection info) {
        // LostConnection means the link dropped; any other reason is reported as the player having
        // left.
        if (info == NetworkDisconnection.LostConnection) {
            SimpleConsoleController.Print("You were <b>disconnected</b> from the server");
        } else {
            SimpleConsoleController.Print("You <b>left</b> the game");
        }
    }
        
    void OnGUI() {
        if (!Network.isClient) {
            return;
        }
        
        if (Input.GetKey(KeyCode.Tab)) {
            // The group is 400 by 600 pixels centered on screen. Rows step by 25 pixels below the
            // header, so rows 0 to 22 (23 players) fit inside it.
            GUI.BeginGroup(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 300, 400, 600));
            GUI.Box(new Rect(0 , 0, 400, 20), string.Empty);
            GUI.Label(new Rect(10, 0, 290, 20), "Player");
            GUI.Label(new Rect(300, 0, 50, 20), "Kills");
            GUI.Label(new Rect(350, 0, 50, 20), "Deaths");
            
            for (int i = 0; i < playerList.Count; i++) {
                GUI.Box(new Rect(0 , 25 + i * 25, 400, 20), string.Empty);
                GUI.Label(new Rect(10, 25 + i * 25, 290, 20), playerList[i]);
                GUI.Label(new Rect(300, 25 + i * 25, 50, 20), "0");
                GUI.Label(new Rect(350, 25 + i * 25, 50, 20), "0");
            }
            GUI.EndGroup();
        }
    }

    void Update() {
        if (!Network.isClient) {
            return;
        }
        
        // The list is cleared and requested when Tab is pressed and cleared when it is released, so
        // names from ReceivePlayerName fill it while the key is held.
        if (Input.GetKeyDown(KeyCode.Tab)) {
            playerList.Clear();
            networkView.RPC("RequestPlayerList", RPCMode.Server);
        } else if (Input.GetKeyUp(KeyCode.Tab)) {
            playerList.Clear();
        }
    }
    
    [RPC]
    void ShowConsoleMessage(string text) {
        SimpleConsoleController.Print(text);
    }
    
    /// <summary>
    /// Called by the server once per player; repeated requests would add duplicates without the
    /// clears on Tab.
    /// </summary>
    [RPC]
    void ReceivePlayerName(string playerName) {
       playerList.Add(playerName);
    }
}
