using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Loaded.Tests
{
    /// <summary>
    /// Runs stubs/audioserver.py on a free port for the whole class, with a fresh recordings folder,
    /// and points LOADED_AUDIO_URL at it before any Load is made. Empties wav/ beside the tests.
    /// </summary>
    public sealed class AudioServer : IDisposable
    {
        public const string Key = "test-key";
        public static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly int port;
        Process process;

        public AudioServer()
        {
            string wav = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wav");
            if (Directory.Exists(wav)) Directory.Delete(wav, true);
            Directory.CreateDirectory(wav);
            Directory.CreateDirectory(folder);
            Add("26389-197-accept.wav", "key probe");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("LOADED_AUDIO_URL", $"http://127.0.0.1:{port}/serve_audio.php?file=");
            Run();
        }

        /// <summary>
        /// Starts the server, again after <see cref="Dispose"/> if need be, and waits for its port.
        /// </summary>
        public void Run()
        {
            process = Process.Start(new ProcessStartInfo("python3", $"\"{Stubs}/audioserver.py\" \"{folder}\" {Key} {port}") { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public void Add(string name, string content) => File.WriteAllText(Path.Combine(folder, name), content);

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// Runs stubs/gamewindow: the game window with its three marker pixels, black at first.
    /// </summary>
    public sealed class Game : IDisposable
    {
        readonly Process process;

        public Game(bool classic = false)
        {
            process = Process.Start(new ProcessStartInfo(Path.Combine(AudioServer.Stubs, "gamewindow"), classic ? "classic" : "")
            { UseShellExecute = false, RedirectStandardInput = true });
            Thread.Sleep(500);
        }

        public void Markers(string colours)
        {
            process.StandardInput.WriteLine(colours);
            Thread.Sleep(300);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Thread.Sleep(200);
        }
    }
}
