using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>Runs the host as the player does: a fresh process on its own preferences, fed typed commands.</summary>
public class HostRun
{
	public readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	public readonly Dictionary<string, string> env = new Dictionary<string, string>();
	/// <summary>The server stand-in's state folder, once Server() has started it.</summary>
	public string state;

	/// <summary>Points this process's PlayerPrefs at this device's file, to set up or read its stored values in-process.</summary>
	public HostRun Prefs()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		UnityEngine.Engine.Reset();
		return this;
	}

	public string Run(params string[] commands)
	{
		var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
			WorkingDirectory = Path.GetTempPath()
		};
		psi.Environment["PLAYERPREFS"] = prefs;
		foreach (var e in env) psi.Environment[e.Key] = e.Value;
		using (Process p = Process.Start(psi))
		{
			p.StandardInput.Write(string.Join("\n", commands) + "\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	/// <summary>The lines that `show path` printed in an output, from the command's echo to the next command.</summary>
	public static string Shown(string output, string path, int nth = 0)
	{
		string[] parts = output.Split("> show " + path + "\n");
		string part = parts[nth + 1];
		int end = part.IndexOf("\n> ");
		return end < 0 ? part : part.Substring(0, end + 1);
	}

	/// <summary>Starts the server stand-in in this process on a free port and points the game's hosts at it.</summary>
	public IDisposable Server(string dataDir = null)
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		env["WWW_HOSTS"] = "api.example=127.0.0.1:" + port + ",sync.example=127.0.0.1:" + port;
		state = Path.Combine(Path.GetTempPath(), "state-" + Guid.NewGuid().ToString("N"));
		return ServerHost.Start(port, state, dataDir);
	}
}
