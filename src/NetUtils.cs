/*
 * Percent-encodes reserved URL characters in a string after deleting any caller-listed characters.
 */
using System.Net.Sockets;
using UnityEngine;

public class NetUtils
{
	public static string URLEncode(string str, params char[] dontAllow)
	{
		string[] forbidden = new string[] { "%25","%20","%21","%2A","%27","%28","%29","%3B","%3A","%40","%26","%3D","%2B","%24","%2C","%2F","%3F","%23","%5B","%5D" };
		char[] fChar = new char[] { '%',' ','!','*','\'','(',')',';',':','@','&','=','+','$',',','/','?','#','[',']' };
		
		bool found = false;
		
		for (int i=0;i<str.Length;i++)
		{
			for (int d=0;d<dontAllow.Length;d++)
			{
				if (str[i] == dontAllow[d])
				{
					str = str.Remove(i, 1);
					// Step back so the character shifted into position i is checked next.
					i--;
					found = true;
					break;
				}
			}
			
			if (found)
			{
				found = false;
				continue;
			}
			
			for (int f=0;f<fChar.Length;f++)
			{
				if (str[i] == fChar[f])
				{
					str = str.Remove(i, 1);
					str = str.Insert(i, forbidden[f]);
					// Skip the rest of the inserted three-character escape, so "a b" becomes
					// "a%20b" without re-encoding its '%'.
					i += 2;
					break;
				}
			}
		}
		return str;
	}
}
