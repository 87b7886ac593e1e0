using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the start command, as the player runs it: the host program with its own prefs file,
/// fed typed commands on standard input. Saved prefs are set and read through the engine's own
/// PlayerPrefs on the same file.
/// </summary>
public class Session : IDisposable
{
	public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	public string Platform;
	public string Output { get; private set; }

	public Session Set(string key, int value)
	{
		Engine.Reset(PrefsPath);
		PlayerPrefs.SetInt(key, value);
		return this;
	}

	public Session Set(string key, float value)
	{
		Engine.Reset(PrefsPath);
		PlayerPrefs.SetFloat(key, value);
		return this;
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		Engine.Reset(PrefsPath);
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public float GetFloat(string key, float defaultValue = 0)
	{
		Engine.Reset(PrefsPath);
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public bool HasKey(string key)
	{
		Engine.Reset(PrefsPath);
		return PlayerPrefs.HasKey(key);
	}

	/// <summary>
	/// Runs the host with these commands (then quit) and returns what it printed.
	/// </summary>
	public string Run(params string[] commands)
	{
		var host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
		var info = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		info.ArgumentList.Add(host);
		info.ArgumentList.Add("--prefs");
		info.ArgumentList.Add(PrefsPath);
		if (Platform != null)
		{
			info.ArgumentList.Add("--platform");
			info.ArgumentList.Add(Platform);
		}
		using (var process = Process.Start(info))
		{
			var error = process.StandardError.ReadToEndAsync();
			var output = process.StandardOutput.ReadToEndAsync();
			foreach (var command in commands.Concat(new[] { "quit" }))
				process.StandardInput.WriteLine(command);
			process.StandardInput.Close();
			if (!process.WaitForExit(120000))
			{
				process.Kill();
				throw new TimeoutException("The host did not end");
			}
			Output = output.Result + error.Result;
		}
		return Output;
	}

	/// <summary>
	/// Plays in this process through the host's Player on this prefs file: what Common keeps in
	/// statics is loaded afresh from it, as a new process would, then the start commands and play
	/// run; the engine is cleared afterwards.
	/// </summary>
	public void InProcess(string[] start, Action<string> output, Action<Player> play)
	{
		var player = new Player(PrefsPath, RuntimePlatform.WindowsPlayer, output);
		Common.LoadLivesCount();
		Common.LoadFreezesCount();
		Common.LoadAudioPreferences();
		Common.LoadPreferences();
		Common.OnLevelLoad();
		try
		{
			foreach (var command in start)
				player.Command(command);
			play(player);
		}
		finally
		{
			Engine.Reset(PrefsPath);
		}
	}

	/// <summary>
	/// What each `show` of the last run printed while the scene was this one.
	/// </summary>
	public string[] Shows(string scene)
	{
		return Output.Split("Scene: " + scene).Skip(1).ToArray();
	}

	/// <summary>
	/// The output of the last run, a line each.
	/// </summary>
	public string[] Lines
	{
		get { return Output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray(); }
	}

	public void Dispose()
	{
		if (File.Exists(PrefsPath))
			File.Delete(PrefsPath);
	}
}
