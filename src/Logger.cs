/*
 * Writes log messages to the Unity console in the editor and to standard output elsewhere; debug
 * messages are written only in debug builds.
 */
using UnityEngine;
using System;

class Logger
{
	/// <summary>
	/// Read once, when the class is first initialised.
	/// </summary>
	private static bool isEditor = Application.isEditor;
	
	public static void debugLog(object message)
	{
		if (Debug.isDebugBuild)
		{
			writeConsole("DEBUG - " + message);
		}
	}

	public static void normalLog(object message)
	{
		writeConsole(message);
	}

	private static void writeConsole(object message)
	{
		if (isEditor)
		{
			Debug.Log(message.ToString());
		}
		else
		{
			Console.WriteLine(message.ToString());
		}
	}
	
	public static void ClearLog()
	{
	}
}
