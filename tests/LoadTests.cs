/*
 * Tests drive Load end to end: each one wires a new Load into the static EventsApp hooks, gives it
 * a key, runs ticks by awaiting DetectMarkers directly, and then checks the status text or the
 * files under wav/. A shared AudioServer answers key checks and serves recordings added by name,
 * and a Game window supplies the marker colours that Load reads. Downloads are not awaited, so
 * file checks poll with ReadWhen or sleep first. Private parsing is reached through reflection,
 * and one test runs Load in a second application domain rooted in another folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Loaded.Tests
{
    /// <summary>
    /// Tests run one at a time, per the assembly attribute, because the EventsApp hooks, the
    /// fixture server and the wav folder are shared; a test that stops the single AudioServer must
    /// start it again.
    /// </summary>
    public class LoadTests : IClassFixture<AudioServer>
    {
        /// <summary>
        /// By the rules the parsing tests below pin down, 123,145,167 gives the id 234567,
        /// 110,120,130 gives 102030 and red 215 gives progress, which makes the name
        /// 234567-102030-progress.wav used below.
        /// </summary>
        const string Progress = "123,145,167 110,120,130 215,0,0";
        readonly AudioServer server;
        /// <summary>
        /// Holds the last text sent to EventsApp.UpdateInfo by a Load made through Start; it is
        /// null in a fresh test instance.
        /// </summary>
        string info;

        public LoadTests(AudioServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// Makes and joins Load as Program.Main does; the status goes to <see cref="info"/>.
        /// </summary>
        Load Start()
        {
            var load = new Load();
            load.CheckStatus();
            // Replacing the static hooks here also detaches any Load left from an earlier test.
            EventsApp.ClickOk = load.OnOK;
            EventsApp.Tick = load.OnTick;
            EventsApp.UpdateInfo = text => info = text;
            return load;
        }

        /// <summary>
        /// Starts with the right key and reset markers, so that the first tick passes verification.
        /// </summary>
        async Task<Load> Verified()
        {
            var load = Start();
            // Goes through the ClickOk hook rather than calling OnOK directly.
            EventsApp.ClickOk(AudioServer.Key);
            await load.DetectMarkers();
            return load;
        }

        /// <summary>
        /// After verification, sets the markers and ticks until the server's recording is in wav/.
        /// </summary>
        async Task<Load> Downloaded(Game game, string markers, string name)
        {
            // The recording must be on the server before the tick that sees these markers.
            server.Add(name, "recording");
            var load = await Verified();
            game.Markers(markers);
            await load.DetectMarkers();
            Assert.Equal("recording", ReadWhen(Wav(name), "recording"));
            return load;
        }

        /// <summary>
        /// The path comes from the base directory, which is why the classic test needs its own
        /// application domain.
        /// </summary>
        static string Wav(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wav", name);

        /// <summary>
        /// The file's text once it reads <paramref name="expected"/> (the download is not awaited),
        /// or as it is after five seconds.
        /// </summary>
        static string ReadWhen(string path, string expected)
        {
            string text = null;
            // Up to 50 reads 100 ms apart, about five seconds; an IOException is skipped because
            // the file may still be open while it is written.
            for (int i = 0; i < 50 && text != expected; i++, Thread.Sleep(100))
            {
                try { text = File.ReadAllText(path); }
                catch (IOException) { }
            }
            return text;
        }

        [Fact]
        public void MainWindowHandsTheTypedKeyToLoadAndShowsTheTickStatus()
        {
            // Only the hooks matter here; the returned Load is not kept.
            Start();
            using (var form = new Form1())
            {
                form.Show();
                form.Controls["keyTextBox"].Text = "wrong-key";
                ((Button)form.Controls["okButton"]).PerformClick();
                var label = form.Controls["infoLabel"];
                // Pumps messages for up to 100 × 50 ms, so the form's 1000 ms timer can tick and
                // the label can leave its empty start.
                for (int i = 0; i < 100 && label.Text == ""; i++, Thread.Sleep(50))
                    Application.DoEvents();
                Assert.Equal("Klucz Niepoprawny", label.Text);
            }
        }

        [Fact]
        public async Task KeyStatusIsBlankForAnEmptyKeyInvalidForAWrongOneAndConnectedForTheRightOne()
        {
            var load = Start();
            EventsApp.ClickOk("");
            await load.DetectMarkers();
            // Since info starts null, this passes only if the tick reported an empty status.
            Assert.Equal("", info);
            EventsApp.ClickOk("wrong-key");
            await load.DetectMarkers();
            Assert.Equal("Klucz Niepoprawny", info);
            EventsApp.ClickOk(AudioServer.Key);
            await load.DetectMarkers();
            Assert.Equal("Połączono", info);
        }

        [Fact]
        public async Task AKeyCheckThatCannotReachTheServerIsMadeAgainOnTheNextTick()
        {
            // Stops the shared server so the first check fails; Run below restores it for this
            // test and later ones.
            server.Dispose();
            var load = Start();
            EventsApp.ClickOk(AudioServer.Key);
            await load.DetectMarkers();
            // Captured before the server restarts, because the next tick overwrites info.
            string unreachable = info;
            server.Run();
            await load.DetectMarkers();
            Assert.Equal("Błąd podczas połączenia z serwerem", unreachable);
            Assert.Equal("Połączono", info);
        }

        [Fact]
        public async Task NothingIsDecodedWithoutTheGameWindowAtStartOrWithMarkersNotReset()
        {
            server.Add("244668-102030-progress.wav", "recording");
            // Made before any Game window exists.
            var withoutWindow = Start();
            using (var game = new Game())
            {
                game.Markers("124,146,168 110,120,130 215,0,0");
                // Made while the window already shows markers that are not reset, which would name
                // 244668-102030-progress.wav.
                var notReset = Start();
                foreach (var load in new[] { withoutWindow, notReset })
                {
                    load.OnOK(AudioServer.Key);
                    await load.DetectMarkers();
                    await load.DetectMarkers();
                }
            }
            // Waits because any download would not be awaited.
            Thread.Sleep(300);
            Assert.False(File.Exists(Wav("244668-102030-progress.wav")));
        }

        [Fact]
        public async Task MarkersDownloadTheirRecordingOnceAndResetMarkersDeleteIt()
        {
            string path = Wav("234567-102030-progress.wav");
            using (var game = new Game())
            {
                var load = await Downloaded(game, Progress, "234567-102030-progress.wav");

                // Overwriting the file and ticking with unchanged markers shows the recording is
                // not fetched again.
                File.WriteAllText(path, "kept");
                await load.DetectMarkers();
                Thread.Sleep(300);
                Assert.Equal("kept", File.ReadAllText(path));

                game.Markers("0,0,0 0,0,0 0,0,0");
                await load.DetectMarkers();
                // The file is read, not checked for existence, so these markers are expected to
                // empty it.
                Assert.Equal("", File.ReadAllText(path));
            }
        }

        [Fact]
        public async Task AMissingRecordingLeavesAnEmptyFileAndIsAskedForAgain()
        {
            string path = Wav("506070-102030-complete.wav");
            using (var game = new Game())
            {
                var load = await Verified();
                // No recording by this name (506070-102030-complete.wav) is on the server yet.
                game.Markers("150,160,170 110,120,130 35,0,0");
                await load.DetectMarkers();
                Thread.Sleep(500);
                Assert.Equal("", File.ReadAllText(path));

                // Added only now; the next tick must ask for it again.
                server.Add("506070-102030-complete.wav", "late recording");
                await load.DetectMarkers();
                Assert.Equal("late recording", ReadWhen(path, "late recording"));
            }
        }

        [Fact]
        public async Task ExitDeletesTheLastRecording()
        {
            using (var game = new Game())
            {
                var load = await Downloaded(game, "123,145,167 110,120,130 115,0,0", "234567-102030-accept.wav");
                // Called directly with a null sender and empty arguments.
                load.OnProcessExit(null, EventArgs.Empty);
                Assert.Equal("", File.ReadAllText(Wav("234567-102030-accept.wav")));
            }
        }

        /// <summary>
        /// Runs Load in an application domain whose base directory is the given folder, as if the
        /// program had been started from there.
        /// </summary>
        public class ElsewhereRun : MarshalByRefObject
        {
            Load load;

            public bool Start(string key)
            {
                // The other domain has its own static EventsApp, so the hook is set there to a
                // no-op.
                EventsApp.UpdateInfo = text => { };
                load = new Load();
                load.CheckStatus();
                load.OnOK(key);
                load.DetectMarkers().Wait();
                // Reports whether Load, started from the copied folder, counted itself as classic.
                return AppStatus.isClassic;
            }

            public void Tick() => load.DetectMarkers().Wait();
        }

        [Fact]
        public void FromUnderAClassicFolderTheMarkersAreReadAt0_5And10()
        {
            server.Add("234567-102030-progress.wav", "recording");
            // A random temp folder keeps each run apart; the nested names give the path Load
            // checks.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "G_classic_", "Interface", "AddOns", "Tool");
            Directory.CreateDirectory(Path.Combine(folder, "wav"));
            // Copies every base-directory file so the test assembly and its dependencies load from
            // the new folder.
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            var domain = AppDomain.CreateDomain("classic", null, new AppDomainSetup { ApplicationBase = folder + Path.DirectorySeparatorChar });
            try
            {
                using (var game = new Game(classic: true))
                {
                    // The object is created in the other domain; as a MarshalByRefObject its calls
                    // cross back through a proxy.
                    var run = (ElsewhereRun)domain.CreateInstanceAndUnwrap(typeof(ElsewhereRun).Assembly.FullName, typeof(ElsewhereRun).FullName);
                    Assert.True(run.Start(AudioServer.Key));
                    game.Markers(Progress);
                    run.Tick();
                    Assert.Equal("recording", ReadWhen(Path.Combine(folder, "wav", "234567-102030-progress.wav"), "recording"));
                }
            }
            finally
            {
                // Unloading in finally releases the copied assemblies even when an assertion
                // fails.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Each call builds a new Load and invokes a private instance method taking one Color.
        /// </summary>
        static object CallPrivate(string method, Color color) =>
            typeof(Load).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new Load(), new object[] { color });

        [Fact]
        public void MarkerIdDropsTheFirstDigitOfEachChannel()
        {
            // 200 drops its 2 to give 00, 9 drops its only digit to give nothing, and 31 gives 1,
            // so 001.
            Assert.Equal("001", CallPrivate("ParseToID", Color.FromArgb(200, 9, 31)));
        }

        [Theory]
        [InlineData(115, "accept")]
        [InlineData(215, "progress")]
        [InlineData(35, "complete")]
        [InlineData(90, "accept")]
        public void StageComesFromTheFirstDigitOfRed(int red, string stage)
        {
            // Red 115 and 90 both give accept, 215 gives progress, 35 gives complete.
            Assert.Equal(stage, CallPrivate("ParseToSuffix", Color.FromArgb(red, 0, 0)));
        }

        [Fact]
        public void RgbToHexClampsEachChannel()
        {
            // 300 is held to 255 (FF), -5 to 0 (00), and 16 is 10 in hex.
            Assert.Equal("#FF0010", new Load().RgbToHex(300, -5, 16));
        }
    }
}
