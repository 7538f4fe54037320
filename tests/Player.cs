/*
 * Runs the program for tests: the constructor finds a free loopback port and starts the HTTP
 * server there, Start builds the scene over a private data folder and sends every printed line
 * into one shared output list, and Run feeds command lines to the scene and returns only the lines
 * they added. Scene and DataHandler are called statically, and the assembly attribute keeps tests
 * from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The player as the example start joins it, with its own data folder, against the IPTV server stand-in on a
// free loopback port. Start() is a start of the program; Run() types command lines and returns what they print.
public sealed class Player : IDisposable
{
    /// <summary>
    /// Each Player gets a fresh temporary directory, so saved users and settings cannot pass
    /// between tests; Dispose deletes it.
    /// </summary>
    public readonly string DataPath = Directory.CreateTempSubdirectory("iptv").FullName;
    public readonly string Url;
    private readonly HttpListener server;
    private readonly List<string> output = new List<string>();

    public Player()
    {
        // Binding to port 0 lets the system choose a free port, which is read, released and then
        // handed to the server.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = IPTVServer.Start(port);
        Url = "http://" + IPAddress.Loopback + ":" + port;
    }

    public List<string> Start()
    {
        // Clearing makes the returned list hold only this start's lines, while the same sink stays
        // in use for later Run calls.
        output.Clear();
        Scene.Build(DataPath, output.Add);
        Engine.Frame(null);
        return output.ToList();
    }

    public List<string> Run(params string[] lines)
    {
        // The count taken here lets Run return just this call's lines while output keeps the whole
        // history.
        int from = output.Count;
        foreach (string line in lines)
        {
            Scene.Run(line);
        }
        List<string> printed = output.Skip(from).ToList();
        // Any line starting with [error] fails the test, so every command sent through Run must
        // also run without errors.
        Assert.DoesNotContain(printed, line => line.StartsWith("[error]"));
        return printed;
    }

    public string Show(string path)
    {
        // Single requires the show command to print exactly one line.
        return Run("show " + path).Single();
    }

    public List<string> SignUp(string user, string password = "secret", string link = null)
    {
        // The nickname is the user name with its first letter capitalised, so alice appears as
        // Alice.
        return Run("UIController.NickName_InputField = " + char.ToUpper(user[0]) + user.Substring(1), "UIController.UserName_InputField = " + user,
            "UIController.Password_InputField = " + password, "UIController.Link_InputField = " + (link ?? Url), "GameController.LoginUser");
    }

    public List<string> Pick(string nickname = "Alice")
    {
        return Run("pointer Click " + nickname + " Left");
    }

    public void StopServer()
    {
        // Stop ends listening but leaves the listener for Dispose to close.
        server.Stop();
    }

    public void Dispose()
    {
        server.Close();
        Directory.Delete(DataPath, true);
    }
}
