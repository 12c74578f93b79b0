// Runs the host program as a user would: a fresh data folder, the web stand-in on a free local
// port, and the commands typed one a line; returns what the program printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public sealed class HostRun : IDisposable
{
    public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
    public string WebDir { get; } = Path.Combine(Path.GetTempPath(), "web-test-" + Guid.NewGuid().ToString("N"));
    public string Output { get; private set; }
    public string Errors { get; private set; }
    /// <summary>Settings (environment variables) for the program, such as APP_PLATFORM.</summary>
    public Dictionary<string, string> Env { get; } = new Dictionary<string, string>();
    readonly int port;
    public string WebBase => "http://127.0.0.1:" + port;

    public HostRun()
    {
        Directory.CreateDirectory(DataDir);
        Directory.CreateDirectory(WebDir);
        foreach (var f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "www"), "*", SearchOption.AllDirectories))
            ServeFile(Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "www"), f), File.ReadAllBytes(f));
        HttpListener web = null;
        while (web == null)
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            try { web = WebStandIn.Start(port.ToString()); } catch (HttpListenerException) { }
        }
        var folder = WebDir;
        new Thread(() => WebStandIn.Loop(web, folder)) { IsBackground = true }.Start();
    }

    /// <summary>Puts a file where the web stand-in serves it: host/path.</summary>
    public void Serve(string hostAndPath, string content)
    {
        var f = Path.Combine(WebDir, hostAndPath);
        Directory.CreateDirectory(Path.GetDirectoryName(f));
        File.WriteAllText(f, content);
    }

    public void ServeFile(string hostAndPath, byte[] content)
    {
        var f = Path.Combine(WebDir, hostAndPath);
        Directory.CreateDirectory(Path.GetDirectoryName(f));
        File.WriteAllBytes(f, content);
    }

    /// <summary>What the program printed from the last time the command was typed.</summary>
    public static string After(string output, string command) => output.Substring(output.LastIndexOf("$ " + command));

    /// <summary>PlayerPrefs as an earlier run (or an older app version) left them.</summary>
    public void Prefs(string json) => File.WriteAllText(Path.Combine(DataDir, "playerprefs.json"), json);

    public string Pref(string key) => Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(DataDir, "playerprefs.json")))[key]?.ToString();

    /// <summary>Starts the program, types the commands, and returns its standard output.</summary>
    public string Run(params string[] commands)
    {
        var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        psi.Environment["APP_DATA_DIR"] = DataDir;
        psi.Environment["APP_WEB_BASE"] = "http://127.0.0.1:" + port;
        foreach (var e in Env) psi.Environment[e.Key] = e.Value;
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        foreach (var c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.WriteLine("quit");
        Output = p.StandardOutput.ReadToEnd();
        p.WaitForExit(60000);
        Errors = err.Result;
        // A line starting with "! " is a command the program could not carry out.
        Xunit.Assert.DoesNotMatch("(^|\n)! ", Output);
        return Output;
    }

    public void Dispose()
    {
        try { Directory.Delete(DataDir, true); Directory.Delete(WebDir, true); } catch (IOException) { }
    }
}
