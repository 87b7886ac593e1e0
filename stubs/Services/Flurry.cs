// Stand-in for the Flurry analytics plug-in: nothing is sent anywhere; every session call and
// event is printed through Debug.Log, e.g. "Flurry: Level_Started {Level=3, Pack=General}".
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Flurry
{
	public static void StartSession()
	{
		Debug.Log("Flurry: session started");
	}

	public static void EndSession()
	{
		Debug.Log("Flurry: session ended");
	}

	public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
	{
		var line = new StringBuilder("Flurry: ").Append(eventName);
		if (parameters != null)
		{
			line.Append(" {");
			var first = true;
			foreach (var pair in parameters)
			{
				if (!first)
					line.Append(", ");
				line.Append(pair.Key).Append('=').Append(pair.Value);
				first = false;
			}
			line.Append('}');
		}
		Debug.Log(line.ToString());
	}
}
