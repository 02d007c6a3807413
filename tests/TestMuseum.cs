// Test helper: the museum as the start builds it, on a copy of the shipped data, with its own
// preferences and cache; the engine is global, so tests run one at a time.
using System;
using System.IO;
using MuseumHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class TestMuseum : IDisposable
{
    public static readonly string Root = FindRoot();
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "museum-test-" + Guid.NewGuid().ToString("N"));
    public readonly StringWriter Output = new StringWriter();
    public World World { get; private set; }

    public TestMuseum(bool start = true)
    {
        Copy(Path.Combine(Root, "Museum_Data"), DataPath);
        // Each run gets a free port of its own: the config's URLs are a setting.
        Port = FreePort();
        foreach (var xml in Directory.GetFiles(DataPath, "*.xml", SearchOption.AllDirectories))
            File.WriteAllText(xml, File.ReadAllText(xml).Replace("127.0.0.1:8642", "127.0.0.1:" + Port));
        if (start) Start();
    }

    public readonly int Port;

    public static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
    public string DataPath => Path.Combine(Dir, "data");
    public string State => Path.Combine(Dir, "state");
    /// <summary>The medias root the server serves (a test may point it at its own copy).</summary>
    public string Medias = Path.Combine(Root, "medias");

    /// <summary>Starts (or restarts) the museum as the start program does.</summary>
    public World Start()
    {
        World?.Dispose();
        Host.Output = Output.WriteLine;
        World = World.Start(new World.Options { DataPath = DataPath, Medias = Medias, State = State });
        return World;
    }

    /// <summary>Runs the start's input commands; returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        int from = Output.GetStringBuilder().Length;
        foreach (var c in commands) Commands.Execute(c, Output);
        return Output.ToString().Substring(from);
    }

    public string Log => Output.ToString();

    public void Dispose()
    {
        World?.Dispose();
        Host.Reset();
        Host.Output = Console.WriteLine;
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }

    static string FindRoot()
    {
        var d = new DirectoryInfo(AppContext.BaseDirectory);
        while (d != null && !File.Exists(Path.Combine(d.FullName, "Museum.csproj"))) d = d.Parent;
        return d?.FullName ?? throw new InvalidOperationException("project root not found");
    }

    public static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (var d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }
}
