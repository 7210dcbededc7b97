/*
 * Wraps TNet hosting and joining for the game. Menus call the static HostServer or JoinServer
 * methods. HostServer starts a local server and then connects to it over loopback. This
 * component's TNet callbacks then join channel 0 using the stored map, player cap and password,
 * and load the Menu scene on leave or disconnect. At start, a coroutine fetches this machine's
 * external IP and a version-compatibility list from a web server, retrying each until it succeeds.
 * Server settings and IPs live in static fields that the callbacks read, so they must be set
 * before the connection completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TNet;

public class NetworkManager : MonoBehaviour
{
		static NetworkManager networkManager = null;

		#region Constants

		/// <summary>
		/// Used both to start the local server and to connect to any server by IP, so hosts and
		/// joiners must use the same value.
		/// </summary>
		public static int serverTcpPort = 5127;
		#endregion
	
		/// <summary>
		/// Looked up among child objects in OnEnable. HostServer passes its remotePort as the lobby
		/// port, or 0 when no such child exists.
		/// </summary>
		static TNUdpLobbyClient lanLobbyClient;

    public static int udpPort = 31100;

		private bool attemptingConnection;
		public ServerInfo[] serverList = new ServerInfo[0];
	
		/// <summary>
		/// OnNetworkJoinChannel clears this whether the join succeeded or failed.
		/// </summary>
		private static bool joiningServer = false;
		public static bool JoiningServer
		{
			get { return joiningServer; }
			set { joiningServer = value; }
		}

		//=========================================================================

		void Awake()
		{
				udpPort = 31100;
				// Seeds the list with this build's version so IsVersionCompatible accepts it
				// before the download finishes. Each Awake adds another copy, which the lookup
				// tolerates.
				CompatibleVersions.Add(GameManager.Version);
		}

		void OnEnable()
		{
				networkManager = this;
				lanLobbyClient = GetComponentInChildren<TNUdpLobbyClient>();
		}

		void OnDisable()
		{
				Debug.Log("NetworkManager Started Cleanup");
				Disconnect();
				Debug.Log("NetworkManager Completed Cleanup");
		}

		//=========================================================================
		private const string ExternalIPGetURL = "http://game-server.example/probablyarchery/final/getip.php";
		private const string VersionCompatURL = "http://game-server.example/probablyarchery/final/versioncompat/vcomp-";
		/// <summary>
		/// Stays empty until Start's request succeeds. JoinServer compares it with a listed
		/// server's IP, and it is the lobby address used when hosting.
		/// </summary>
		private static string ExternalIP = string.Empty;
		private static string ServerIP = string.Empty;

		/// <summary>
		/// These four are written only by HostServer, but OnNetworkConnect passes them to
		/// JoinChannel for joiners too, who get whatever values are currently held.
		/// </summary>
		private static int ServerMode = 0;
		private static string ServerMap = string.Empty;
		public static string ServerPassword = string.Empty;
		static int MaxPlayers = 0;

		public static System.Collections.Generic.List<string> CompatibleVersions = new System.Collections.Generic.List<string>(4);
		/// <summary>
		/// Static, like ExternalIP, so once either download succeeds, later Start runs skip that
		/// loop entirely.
		/// </summary>
		private static bool HasGotCompatList = false;

		//=========================================================================

		IEnumerator Start()
		{
				// Get the connection IP from the webserver

				while (enabled && ExternalIP == string.Empty)
				{
						WWW externalIP = new WWW(ExternalIPGetURL);
						yield return externalIP;

						// A reply counts only if there is no error and the text is non-empty and
						// contains a dot.
						if (string.IsNullOrEmpty(externalIP.error) && !string.IsNullOrEmpty(externalIP.text) && externalIP.text.Contains(".")) // The reply should contain a . as it will be send back as an IP
						{
								ExternalIP = externalIP.text;
								Debug.Log("Found external IP: " + ExternalIP);
								break;
						}
						yield return new WaitForSeconds(30f); // If the php request somehow fails, then try again in 30 seconds
				}

				// The `enabled` check stops retries once the component is disabled, after the
				// current wait ends.
				while (enabled && !HasGotCompatList)
				{
						WWW versionCompat = new WWW(VersionCompatURL + GameManager.Version + ".txt");
						yield return versionCompat;

						if (string.IsNullOrEmpty(versionCompat.error))
						{
								if (!string.IsNullOrEmpty(versionCompat.text))
								{
										// Set before the version check, so a file that lacks this
										// version still ends the retries, leaving the list as just
										// this build's version.
										HasGotCompatList = true;
										if (!versionCompat.text.Contains(GameManager.Version))
										{
												Debug.Log("Network Version Compatibility file does not contain this version! Ignoring it. " + GameManager.Version + "(" + versionCompat.text + ")");
												CompatibleVersions.Clear();
												CompatibleVersions.Add(GameManager.Version);

												break; // Exit loop if the file does not contain our game's version
										}


										CompatibleVersions.Clear();
										// Else, the file contains our game version, so add every listed version
										string[] versions = versionCompat.text.Split(';');
										string logVersions = "Compatible Network Versions found for " + GameManager.Version + ": ";
										for (int a = 0; a < versions.Length; a++)
										{
												CompatibleVersions.Add(versions[a]);

												logVersions += versions[a] + ", ";

										}
										Debug.Log(logVersions);

										
										break;
								}
						}
						else
						{
								Debug.Log("versionCompat error: " + versionCompat.error);
						}

						// Reached on a request error or an empty reply.
						yield return new WaitForSeconds(10f); // If the php request somehow fails, then try again in 10 seconds
				}
		}

		void OnApplicationQuit()
		{
				Disconnect();
		}

		public void ConnectToMasterServer()
		{
		}

		/// <summary>
		/// Exact string match against the list. For example, with the list [1.2, 1.3], "1.3" gives
		/// true and "1.4" gives false. An empty or null list falls back to equality with this
		/// build's version.
		/// </summary>
		public static bool IsVersionCompatible(string version)
		{
				if (CompatibleVersions == null || CompatibleVersions.Count == 0)
				{
						return (version == GameManager.Version);
				}

				for (int a = 0; a < CompatibleVersions.Count; a++)
				{
						if (CompatibleVersions[a] == version)
						{
								return true;
						}
				}

				return false;
		}

		//=========================================================================

		public static void Disconnect()
		{
				// Each step is skipped when it doesn't apply, so calling this while disconnected
				// does nothing.
				if (TNManager.isHosting)
				{
						TNServerInstance.Stop();
				}
				if (TNManager.isConnected)
				{
						TNManager.Disconnect();
				}
		}

		//=========================================================================

		public static void HostServer(string serverName, int gameMode, string mapName, string password, ushort maxPlayers)
		{
				// Any running server-list ping is halted, by stopping UDP and clearing the flag,
				// before the busy checks run.
				if (ServerListManager.IsPingingServers)
				{
						TNManager.StopUDP();
						ServerListManager.PingingServers = false;
				}

				if (TNManager.isTryingToConnect)
				{
						Debug.LogWarning("Attempted to host a server while attempting a connection");
						return;
				}

				if (!TNManager.isNotConnected)
				{
						Debug.LogWarning("Attempted to host a server while already connected");
						return;
				}

				int masterLobbyPort = lanLobbyClient != null ? lanLobbyClient.remotePort : 0;

				TNServerInstance.serverName = serverName;
				// The local server is started first. The loopback Connect that follows then raises
				// OnNetworkConnect, which joins the channel.
				TNServerInstance.Start(serverTcpPort, udpPort, string.Empty, masterLobbyPort);
				TNServerInstance.game.PlayersCanJoin = true;
				
				ServerMode = gameMode;
				ServerMap = mapName;
				ServerPassword = password;
				MaxPlayers = maxPlayers;

				// A null password also counts as password-protected here, since only string.Empty
				// compares equal.
				ServerListManager.thisServer = new ServerInfo(serverName, password != string.Empty, gameMode, maxPlayers, 1, GameManager.Version);
				ServerListManager.AddServerToDatabase();

				//Connect to the local TNServerInstance that we created
				TNManager.Connect("127.0.0.1", serverTcpPort);
		}

		/// <summary>
		/// Returns false when a connection is in progress or open, or when serverInfo is null.
		/// Returns true once a connect has been issued; the outcome arrives later in
		/// OnNetworkConnect.
		/// </summary>
		public static bool JoinServer(ServerInfo serverInfo)
		{
				if (ServerListManager.IsPingingServers)
				{
						TNManager.StopUDP();
						ServerListManager.PingingServers = false;
				}

				if (TNManager.isTryingToConnect)
				{
						Debug.LogWarning("Attempted to join a server while attempting a connection");
						return false;
				}
		
				if (!TNManager.isNotConnected)
				{
						Debug.LogWarning("Attempted to join a server while already connected");
						return false;
				}

				if (serverInfo == null)
				{
						return false;
				}

				if (serverInfo.serverIP == ExternalIP)// if the server is hosted on us, then leave the external IP and instead ping the LAN ip
				{
						Debug.Log("Attempting to join lan server");
					// The first LAN entry whose name matches is used. With no match, control falls
					// through to the external-IP connect below.
					var knownServers = GetLanServerList();
						for (int a = 0; a < knownServers.size; a++)
						{
								var serv = knownServers[a];
								if (serv.name == serverInfo.serverName)
								{
										TNManager.Connect(serv.externalAddress, serv.internalAddress);

										return true;
								}
						}
				}
				
				// Kept so OnNetworkJoinChannel can register the lobby with this address.
				ServerIP = serverInfo.serverIP;
				TNManager.Connect(serverInfo.serverIP, serverTcpPort);
				return true;
		}

		/// <summary>
		/// Same guards as the ServerInfo overload. A null or empty IP returns false without
		/// connecting.
		/// </summary>
		public static bool JoinServer(string serverIP)
		{
				if (ServerListManager.IsPingingServers)
				{
						TNManager.StopUDP();
						ServerListManager.PingingServers = false;
				}

				if (TNManager.isTryingToConnect)
				{
						Debug.LogWarning("Attempted to join a server while attempting a connection");
						return false;
				}
		
				if (!TNManager.isNotConnected)
				{
						Debug.LogWarning("Attempted to join a server while already connected");
						return false;
				}

				if (string.IsNullOrEmpty(serverIP))
				{
						return false;
				}

				ServerIP = serverIP;
		TNManager.Connect(serverIP, serverTcpPort);
				return true;
		}


		public static TNet.List<TNet.ServerList.Entry> GetLanServerList()
		{
				return TNLobbyClient.knownServers.list;
		}

		
		//=========================================================================

		void OnNetworkLeaveChannel()
		{
				if (CameraManager.CameraBase)
				{
						CameraManager.CameraBase.parent = null;
				}
				// Skips the load when already in Menu, so the scene isn't reloaded.
				if (Application.loadedLevelName != "Menu")
				{
						Application.LoadLevel("Menu");
				}
		}

		void OnNetworkConnect(bool success, string message)
		{
				if (success)
				{
						Debug.Log("Connected to server. Joining/Starting channel");
						if (!TNManager.canUseUDP)
						{
								// Random.Range with ints excludes the maximum, so the port falls
								// in 10000–49999. UDP is started only when it isn't already
								// usable.
								TNManager.StartUDP(Random.Range(10000, 50000));
						}
						ServerBrowser.CancelQuickJoin();
						TNManager.JoinChannel(0, ServerMap, false, MaxPlayers, ServerPassword);
				}
				else
				{
						Debug.LogWarning("Failed to connect to server with message: " + message);
						// Quick-launch failures are reported in the quick-launch window. Any other
						// failure shows the message as an error. Both paths then Disconnect.
						if (ServerBrowser.DoQuickLaunchDeathmatch || ServerBrowser.DoQuickLaunchZoccer || ServerBrowser.DoQuickLaunchHorde)
						{
								ServerBrowser.CancelQuickJoin();
								if (Menu.MenuInstance != null)
								{
										Menu.MenuInstance.quickJoinLabel.SetText("Server join failed\n");
										Menu.MenuInstance.CloseQuickLaunchWindow(1);
								}
						}

						else if (Menu.MenuInstance != null)
						{
								Menu.MenuInstance.ShowError(message);
						}

						Disconnect();
				}
		}


		void OnNetworkJoinChannel(bool result, string message)
		{
				joiningServer = false;
				if (result)
				{
						// A lobby is created only when none exists: with this machine's external
						// IP when hosting, or with the joined server's IP otherwise.
						if (TNManager.isHosting)
						{
								Debug.Log("Connected to channel. Hosting game.");
								// Register with Steam
								if (GameManager.Steam && !Steamworks.InLobby())
								{
										Steamworks.CreateLobbyForServer(ExternalIP);
								}
						}
						else
						{
								Debug.Log("Connected to channel. Joining game.");
								// Register with Steam
								if (GameManager.Steam && !Steamworks.InLobby())
								{
										Steamworks.CreateLobbyForServer(ServerIP);
								}
						}
				}
				else
				{
						Debug.LogWarning("Failed to join channel with message: " + message);
						if (Menu.MenuInstance)
						{
								Menu.MenuInstance.ShowError(message);
						}
						// A failed channel join tears down the connection instead of staying
						// connected outside a channel.
						Disconnect();
				}
		}

		//=========================================================================

		void OnNetworkPlayerJoin(TNet.Player p)
		{
				Debug.Log("OnNetworkPlayerJoin " + p.name + " : " + p.id);
		MultiplayerSetup.PlayedJoined(p);

				MessageManager.SendMessage("PlayerJoined");
		}

		void OnNetworkPlayerLeave(TNet.Player p)
		{
				// Guards the logging and the host check against a null player.
				if (p == null)
				{
						return;
				}

				Debug.Log("OnNetworkPlayerLeave " + p.name + " : " + p.id);

				// When the departing player is the host, this client disconnects too.
				if (TNManager.hostID == p.id)
				{
						Debug.Log("Host left game");
						Disconnect();
				}

		MultiplayerSetup.PlayedLeft(p);
		}

		void OnNetworkPlayerRenamed(TNet.Player p, string previous)
		{
				Debug.Log("OnNetworkPlayerRenamed " + p.name + " : " + p.id + "(" + previous + ")");
		}

		void OnNetworkDisconnect()
		{
				// Leaves the lobby and stops UDP before the camera is detached and the scene
				// changes.
				Steamworks.DisconnectFromLobby();
				TNManager.StopUDP();

				if (CameraManager.CameraBase)
				{
						CameraManager.CameraBase.parent = null;
				}

				// Clears the client's channel flag if it is still set after the disconnect.
				if (TNManager.client != null && TNManager.client.isInChannel)
				{
						TNManager.client.isInChannel = false;
				}

				Debug.Log("OnNetworkDisconnect");
				// Returns to Menu unless already there. The camera base is detached again first.
				if (Application.loadedLevelName != "Menu")
				{
						if (CameraManager.CameraBase)
						{
								CameraManager.CameraBase.parent = null;
						}
						Application.LoadLevel("Menu");
				}
		}
}
