/*
 * Holds one listed server's details and ping, which stays -1 until a measurement is stored.
 * SetData fills the fields from one semicolon-separated line, CompareTo orders servers by ping
 * with unmeasured ones last for ServerBrowser's sort, and the two URL properties build query
 * strings from the fields.
 */
using UnityEngine;

[System.Serializable]
public class ServerInfo : System.IComparable<ServerInfo>
{
	public uint serverID;
	public string serverName = string.Empty;
	public string serverIP = string.Empty;
	public bool hasPassword;
	public int gameMode;
	public ushort maxPlayers;
	public ushort numPlayers;
	public string version = string.Empty;
	public int timeUpdated;
	public int timeStarted;
	
	//holds the ping (in ms) for this server
	public int ping = -1;
	
	public ServerInfo()
	{
		
	}
	
	public ServerInfo(string serverName, bool hasPassword, int gameMode, ushort maxPlayers, ushort numPlayers, string version)
	{
		this.serverName = serverName;
		this.hasPassword = hasPassword;
		this.gameMode = gameMode;
		this.maxPlayers = maxPlayers;
		this.numPlayers = numPlayers;
		this.version = version;
	}
	
	public int CompareTo(ServerInfo other)
	{
		// A negative ping means unmeasured: two unmeasured servers compare equal and an unmeasured
		// one sorts after any measured one, so pings 40, -1 and 12 sort to 12, 40, -1.
		if (this.ping < 0)
			return other.ping < 0 ? 0 : 1;
		if (other.ping < 0)
			return -1;
		if (this.ping > other.ping)
			return 1;
		else if (this.ping < other.ping)
			return -1;
		else
			return 0;
	}
	
	
	//the string that can be appended to php pages that use this for data
	public string URLStringForAdd
	{
		get
		{
			// Name and game version are URL-encoded with ';', '\' and '/' deleted; the version
			// sent is GameManager.Version, not this object's version field.
			return "?servername="+NetUtils.URLEncode(this.serverName, new char[]{';','\\','/'}) + 
				"&haspassword="+(this.hasPassword ? "1" : "0") +
					"&gamemode="+this.gameMode +
					"&maxplayers="+this.maxPlayers +
					"&numplayers="+this.numPlayers +
					"&version="+NetUtils.URLEncode(GameManager.Version, new char[]{';','\\','/'});
		}
	}
		
	//the string that can be appended to php pages that use this for data
	public string URLStringForUpdate
	{
		get
		{
			return "?numplayers="+this.numPlayers +
					"&timestarted="+this.timeStarted;
		}
	}
	
	//the string that can be appended to php pages that use this for data
	public string URLStringForRemove()
	{
		return string.Empty;
	}
	
	public bool SetData(string dataLine)
	{
		string[] serverDataFull = dataLine.Split(new char[]{';'});
		// Fields are ID, name, IP, password flag, game mode, max players, player count, version
		// and update time; any other count rejects the whole line.
		if (serverDataFull.Length != 9)
		{
			Debug.LogError("Data from server does not contain expected data numer (Expected 9, Received " + serverDataFull.Length + ")");
			return false;
		}
		
		// Each numeric field that fails to parse logs its raw text and returns false, leaving
		// fields set by earlier steps already overwritten.
		uint uintResult;
		if(uint.TryParse(serverDataFull[0].Trim(new char[]{' ', '\r'}), out uintResult))
		{
			this.serverID = uintResult;
		}
		else
		{
			Debug.LogError("Failed to parse serverID from data: " + serverDataFull[0]);
			return false;
		}
		
		this.serverName = serverDataFull[1].Trim();
		
		this.serverIP = serverDataFull[2].Trim();//string has trailing \r
	
		if(uint.TryParse(serverDataFull[3].Trim(), out uintResult))
		{
			// Any nonzero value counts as password-protected.
			this.hasPassword = uintResult == 0 ? false : true;
		}
		else
		{
			Debug.LogError("Failed to parse hasPassword from data: " + serverDataFull[3]);
			return false;
		}
		
		if(uint.TryParse(serverDataFull[4], out uintResult))
		{
			this.gameMode = (int)uintResult;
		}
		else
		{
			Debug.LogError("Failed to parse gameMode from data: " + serverDataFull[4]);
			return false;
		}
		
		if(uint.TryParse(serverDataFull[5], out uintResult))
		{
			// The cast keeps only the low 16 bits, so 65536 would become 0.
			this.maxPlayers = (ushort)uintResult;
		}
		else
		{
			Debug.LogError("Failed to parse maxPlayers from data: " + serverDataFull[5]);
			return false;
		}
		
		if(uint.TryParse(serverDataFull[6].Trim(), out uintResult))
		{
			this.numPlayers = (ushort)uintResult;
		}
		else
		{
			Debug.LogError("Failed to parse numPlayers from data: " + serverDataFull[6]);
			return false;
		}
		
		this.version = serverDataFull[7].Trim();
		
		if(uint.TryParse(serverDataFull[8].Trim(), out uintResult))
		{
			this.timeUpdated = (int)uintResult;
		}
		else
		{
			Debug.LogError("Failed to parse timeUpdated from data: " + serverDataFull[8]);
			return false;
		}

		return true;
	}
}
