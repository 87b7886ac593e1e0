/*
 * Common base for the social network back ends. Each instance gets a fresh GUID and exposes the
 * network name and user name. It also declares the log-in, token and post coroutines that the
 * Facebook and Twitter classes implement. Subclasses report the end of SetTokenKey through the
 * SetTokenKeyFinished event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class SocialRecommendBase
{
	protected SocialRecommendBase()
	{
		Guid = System.Guid.NewGuid().ToString();
	}
	
	public string SocialName { get; protected set; }
	public SocialNetwork SocialNetwork { get; protected set; }

	public string Guid { get; private set; }

	public string UserName { get; protected set; }

	public abstract bool IsLoggedIn();
	public abstract IEnumerator GetTokenKey();

	public event Action<bool> SetTokenKeyFinished;
	public abstract IEnumerator SetTokenKey(string tokenKey);

	protected void OnSetTokenKeyFinished(bool successed)
	{
		if (SetTokenKeyFinished != null)
			SetTokenKeyFinished(successed);
	}

	public abstract IEnumerator Post(string message, Action<bool> handler);

	/// <summary>
	/// Joins escaped key=value pairs with &amp; and drops the trailing &amp;. For example, {a:1,
	/// b:2} with questionMark gives ?a=1&amp;b=2. A null or empty dictionary gives ? or an empty
	/// string.
	/// </summary>
	protected static string EncodeDictionary(Dictionary<string, string> dict, bool questionMark)
	{
		var sb = new StringBuilder();

		if (questionMark)
			sb.Append("?");

		if (dict != null && dict.Count > 0)
		{
			foreach (var element in dict)
			{
				sb.Append(WWW.EscapeURL(element.Key));
				sb.Append("=");
				sb.Append(WWW.EscapeURL(element.Value));
				sb.Append("&");
			}
			sb.Remove(sb.Length - 1, 1);
		}

		return sb.ToString();
	}
}
