// Stand-in for TNet's TNUdpLobbyClient: the LAN lobby client, no different from TNLobbyClient here.
public class TNUdpLobbyClient : TNLobbyClient
{
}
