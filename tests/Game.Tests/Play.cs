using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The example's scenes on the stand-in, with a score server on a free loopback port, made once.
/// </summary>
static class Play
{
    public static readonly string Url;

    static Play()
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        new ScoreServer(port, Example.Secret);
        Url = "http://127.0.0.1:" + port;
        Example.Setup(Url);
    }

    /// <summary>
    /// Plays typed commands and returns what they printed.
    /// </summary>
    public static string Run(params string[] commands)
    {
        return Printed(() =>
        {
            foreach (var command in commands) Example.Run(command);
        });
    }

    public static string Printed(Action action)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Player.Frame();
        Player.Frame();
    }

    /// <summary>
    /// A new game, past the intro.
    /// </summary>
    public static void Game()
    {
        Load("NewGameScene");
        Run("wait 2.5");
    }

    public static void Until(Func<bool> done, float seconds = 5f)
    {
        for (int frame = 0; frame < seconds * 60 && !done(); frame++) Player.Frame();
        Assert.True(done());
    }

    /// <summary>
    /// Waits until the standing ghost's arrow points the given degrees counter-clockwise from up.
    /// </summary>
    public static void Aim(float degrees)
    {
        Until(() =>
        {
            GhostBehaviour ghost = GhostBehaviour.i;
            Vector3 arrow = ghost.Arrow.transform.position - ghost.ArrowCenter.transform.position;
            double angle = Math.Atan2(-arrow.x, arrow.y) * 180.0 / Math.PI;
            return ghost.CurrentState == GhostBehaviour.GhostState.Stopped && Math.Abs(Math.IEEERemainder(angle - degrees, 360.0)) < 5.0;
        });
    }

    /// <summary>
    /// Jumps straight up and waits for the landing.
    /// </summary>
    public static void JumpUp()
    {
        Aim(0f);
        Run("press Space");
        Until(() => GhostBehaviour.i.CurrentState == GhostBehaviour.GhostState.Stopped, 2f);
    }

    public static GameObject Nearest(string name, Vector3 position)
    {
        return Player.Objects.Where(o => o.name == name).OrderBy(o => Vector3.Distance(o.transform.position, position)).First();
    }
}
