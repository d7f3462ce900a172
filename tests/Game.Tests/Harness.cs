using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the host in this process as its start does, after putting the engine and every static of
/// the game back to a fresh start, and keeps what it printed.
/// </summary>
public static class Host
{
	static readonly Assembly[] Fresh = { typeof(Main).Assembly, typeof(CameraFade).Assembly };

	public static StringWriter Output { get; private set; }

	/// <summary>Starts the scene with the data folder and carries out the steps; returns the printed lines.</summary>
	public static string Run(string scene, string data, params string[] steps)
	{
		Begin(scene, data);
		foreach (string step in steps) Program.Do(step);
		return Output.ToString();
	}

	public static void Begin(string scene = "screens", string data = null)
	{
		Engine.Reset();
		foreach (Type t in Fresh.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters))
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			if (t.TypeInitializer != null) Rerun(t.TypeInitializer);
		}
		Output = new StringWriter();
		Console.SetOut(Output);
		Engine.Output = s => Output.WriteLine(s);
		Program.Start(scene, data ?? DataDir(0));
	}

	/// <summary>Runs a type initializer again (reflection's Invoke of one does nothing on .NET 10): a call from emitted code.</summary>
	static void Rerun(ConstructorInfo cctor)
	{
		var method = new DynamicMethod("rerun", null, Type.EmptyTypes, cctor.Module, true);
		ILGenerator il = method.GetILGenerator();
		il.Emit(OpCodes.Call, cctor);
		il.Emit(OpCodes.Ret);
		method.Invoke(null, null);
	}

	public static string Do(params string[] steps)
	{
		foreach (string step in steps) Program.Do(step);
		return Output.ToString();
	}

	/// <summary>A data folder whose checkLogin.xml points at a back-end on that port.</summary>
	public static string DataDir(int port)
	{
		string dir = Path.Combine(Path.GetTempPath(), "sbdata" + port);
		Directory.CreateDirectory(dir);
		string url = "http://127.0.0.1:" + port + "/";
		File.WriteAllText(Path.Combine(dir, "checkLogin.xml"),
			"<data><login url=\"" + url + "login\"/><backend url=\"" + url + "\"/></data>");
		return dir;
	}

	public static T Find<T>(string name) where T : Component
	{
		GameObject go = Engine.SceneObjects().FirstOrDefault(o => o.name == name && o.GetComponent<T>() != null);
		return go == null ? null : go.GetComponent<T>();
	}

	public static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}

/// <summary>A stand-in server program started beside the game for one test, stopped at dispose.</summary>
public sealed class Server : IDisposable
{
	readonly Process process;
	public readonly int Port;

	public Server(string program, params string[] args)
	{
		Port = Host.FreePort();
		var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
		info.Environment["BACKEND_PORT"] = info.Environment["GAMESERVER_PORT"] = Port.ToString();
		foreach (string a in args) info.ArgumentList.Add(a);
		process = Process.Start(info);
		process.StandardOutput.ReadLine();
	}

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.Dispose();
	}
}
