using UnityEngine;

public class SimpleNetworkMenu : MonoBehaviour
{
	// Reference to the SimpleServer gameobject
	public SimpleServer server;
	
	// Reference to the SimpleClient gameobject
	public SimpleClient client;
	
	// We'll use a list of HostData to hold all the data about our discovered games
	private HostData[] hostList;
	
	// We need to store some temporary default values before we actually call
	// Network.InitializeServer() to start our game server
	public string defaultPlayerName = "Unknown Pilot";
	public string defaultGameName = "My Wings Game";
	public int defaultPlayerLimit = 32;
	public int defaultPort = 25024; 
	
	// An identifier for our particular game. This is required to query the master server for our
	// game. Use a name which is as unique as possible for your game, but remember that this is not a
	// security mechanism
	private string typeName = "4B3289FF";
	
    // A function that we have to place somewhere in our script to listen for MasterServerEvents
    // Here we'll listen for the complete event of a host poll request for our game.
    void OnMasterServerEvent(MasterServerEvent eventType) 
    {
        // If we're finished polling the server for hosts for our
        // game (using MasterServer.RequestHostList),
        // then get the hosts.
        if (eventType == MasterServerEvent.HostListReceived)
		{
			// PollHostList returns the hosts gathered by the last RequestHostList. They are stored
			// here so OnGUI can draw one join button per host.
			hostList = MasterServer.PollHostList();
			SimpleConsoleController.Print("<b>" + hostList.Length + " game(s)</b> found");
		}
    }
	
	// Make a basic GUI for our demo scene. You should probably replace this with you own work
	void OnGUI()
	{
		// We only want to show these controls when we are not connected to a game
		if (Network.peerType == NetworkPeerType.Disconnected)
		{
			// A label telling us what the text field is for
			GUI.Label(new Rect(10, 100, 100, 20), "Player Name:");
			
			// Our field where we bind it to the variable defaultPlayerName. The variable's value is shown
			// in the text field each frame, and whatever is typed in the text field is written back to it. So if you say,
			// var x = 3;
			// x = GUI.TextField(...);
			// Then the value 3 will be placed in the default value of the text field, and the user can set it to
			// something else.
			defaultPlayerName = GUI.TextField(new Rect(150, 100, 200, 20), defaultPlayerName);
			
			// A label telling us what the text field is for
			GUI.Label(new Rect(10, 125, 100, 20), "Game Name:");
			
			// The text field of the game name, bound to the defaultGameName variable
			defaultGameName = GUI.TextField(new Rect(150, 125, 200, 20), defaultGameName);
			
			// A label telling us what the text field is for
			GUI.Label(new Rect(360, 125, 100, 20), "Player Limit:");
			
			// The text field of the player limit. We need to convert between the int value and the string value.
			// int.TryParse(string, out int) and int.ToString() are C#'s ways of doing that.
			int parsedPlayerLimit;
			// The field always redraws from defaultPlayerLimit. Text that does not parse, such as
			// an empty field or "3a", is dropped on the next frame and the old value comes back.
			if (int.TryParse(GUI.TextField(new Rect(450, 125, 200, 20), defaultPlayerLimit.ToString()), out parsedPlayerLimit))
			{
				defaultPlayerLimit = parsedPlayerLimit;
			}
			
			// A label telling us what the text field is for
			GUI.Label(new Rect(660, 125, 100, 20), "Port:");
			
			// The text field of the port. We need to convert between the int value and the string value.
			int parsedPort;
			// Same round trip as the player limit. Any value that parses as an int is kept and
			// passed to StartServer unchanged.
			if (int.TryParse(GUI.TextField(new Rect(750, 125, 200, 20), defaultPort.ToString()), out parsedPort))
			{
				defaultPort = parsedPort;
			}
			// The full player limit is passed on. SimpleServer subtracts one for the host itself.
			if (GUI.Button(new Rect(960, 125, 100, 20), "Start Game"))
			{
				// The button was pressed. Start the server with the desired values.
				server.StartServer(typeName, defaultGameName, defaultPlayerLimit, defaultPort);
			}
			
			//A button to search games.
			if (GUI.Button(new Rect(10, 150, 100, 20), "Search Games"))
			{
				SimpleConsoleController.Print("Searching for games...");
				// The call returns before any hosts are known. The results arrive later through
				// OnMasterServerEvent.
				MasterServer.RequestHostList(typeName);
			}
			
			// Stays null until the first host list is received, so no join buttons are drawn
			// before a search.
			if (hostList != null)
			{
				for (int i = 0; i < hostList.Length; i++)
				{
					// Each host gets a row 25 pixels below the previous one, starting at y=150.
					// For example, the third host (i=2) is drawn at y=200.
					if (GUI.Button(new Rect(150, 150 + (25*i), 200, 20), hostList[i].gameName + " (" + hostList[i].connectedPlayers + "/" + hostList[i].playerLimit + " players)"))
					{
						client.ConnectToServer(hostList[i]);
					}
				}
			}
		}
	}
	
	
}
