/*
 * Logs play events two ways: SEG stats go to the game's own stat log page, and Google events go to
 * Google Analytics. Each log is one fire-and-forget web request; a failed request is simply lost.
 * GameManager fills in Version, Username (already obscured and URL-encoded) and Steam, then sets
 * up both services. Nothing is sent before a service is set up.
 */
using UnityEngine;

public class Analytics {
	
	// Event IDs for the stat log
	public enum Stats {
		FirstStartupNonSteam,
		FirstStartupSteam,
		StartPC,
		Exit,
		UseOculus,
		UseHydra,
		UseGamepad,
		VideoTutorial,
		NetText,
		ButtonMainMenuZoccer,
		QuickLaunchDM,
		QuickLaunchHorde,
		QuickLaunchZoccer,
		HostDM,
		HostHorde,
		HostZoccer,
		ServerBrowserDM,
		ServerBrowserHorde,
		ServerBrowserZoccer,
		StartTargets1,
		StartTargetsAdv,
		StartWTell,
		StartSpace,
		StartBerserker,
		StartEggsterminator,
		StartTheNoose,
		StartWarband,
		WinTargets1,
		WinTargetsAdv,
		WinWTell,
		WinSpace,
		WinBerserker,
		WinEggsterminator,
		WinTheNoose,
		WinWarband,
		LoseWTell,
		LoseSpace,
		LoseBerserker,
		LoseEggsterminator,
		LoseTheNoose,
		LoseWarband,
		TargetHit
	}
	
	public const string GoogleAnalyticsURL = "http://www.google-analytics.com/collect";
	
	public static string Version = string.Empty;
	public static string Username = string.Empty;
	public static string Steam = "0";
	
	private static string statLogURL = string.Empty;
	
	private static string googleAccount = string.Empty;
	private static string googleAppName = string.Empty;
	private static string googleTrackingID = string.Empty;
	private static string googleDomain = string.Empty;
	
	// One-way: the user name can't be read back from what is sent
	public static string EncyrptString(string text) {
		if (text == null)
			text = string.Empty;
		
		System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
		byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text));
		return System.Convert.ToBase64String(hash);
	}
	
	public static void ConnectGoogleAnalytics(string account, string appName, string trackingID, string domain) {
		googleAccount = account;
		googleAppName = appName;
		googleTrackingID = trackingID;
		googleDomain = domain;
	}
	
	public static void SetupStatLogging(string url) {
		statLogURL = url;
	}
	
	public static void LogSEG(Stats stat, ushort value) {
		if (string.IsNullOrEmpty(statLogURL))
			return;
		
		Send(statLogURL +
			"?stat=" + stat.ToString() +
			"&value=" + value +
			"&version=" + Version +
			"&user=" + Username +
			"&steam=" + Steam);
	}
	
	public static void LogGoogle(string category, string label, int value) {
		if (string.IsNullOrEmpty(googleTrackingID))
			return;
		
		Send(GoogleAnalyticsURL +
			"?v=1" +
			"&tid=" + WWW.EscapeURL(googleTrackingID) +
			"&cid=" + Username +
			"&t=event" +
			"&ec=" + WWW.EscapeURL(category) +
			"&ea=" + WWW.EscapeURL(label) +
			"&ev=" + value +
			"&an=" + WWW.EscapeURL(googleAppName) +
			"&aid=" + WWW.EscapeURL(googleAccount) +
			"&av=" + Version +
			"&dh=" + WWW.EscapeURL(googleDomain));
	}
	
	// The request runs on its own; nobody waits for the answer
	private static void Send(string url) {
		new WWW(url);
	}
}
