using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Media;
using System.Windows;
using SharpDX.DXGI;
using SharpDX.Direct3D11;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Linq;

namespace Loaded
{
    /// <summary>
    /// Polls marker pixels that the in-game add-on sets, turns them into a recording file name, and
    /// keeps that one recording in the local wav folder. It deletes the recording again when the
    /// markers clear.
    /// </summary>
    public class Load
    {
        /// <summary>
        /// The file name is appended directly, so this path has to end with a separator.
        /// </summary>
        private string partUrl = AppDomain.CurrentDomain.BaseDirectory + "\\wav\\";
        /// <summary>
        /// The file name is appended to this query unescaped. LOADED_AUDIO_URL, where set, stands
        /// in its place.
        /// </summary>
        private string destination = Environment.GetEnvironmentVariable("LOADED_AUDIO_URL") ?? "https://dubbing-audio.example/serve_audio.php?file=";
        /// <summary>
        /// Set while a request is in flight, so an overlapping tick cannot start a second download
        /// into the same file.
        /// </summary>
        private bool processDownload = false;
        private System.Media.SoundPlayer player;
        public bool processVeryfication;

        private bool correctRunProgram;
        private bool correctKey;
        private bool correctColors;
        private bool correctGameWindow;

        private string infoColors;
        private string infoKey;
        private string infoGameWindow;

        private string lastKey;
        /// <summary>
        /// The key is only checked against the server again when this differs from lastKey.
        /// </summary>
        private string currentKey;

        /// <summary>
        /// The name of the recording now on disk. Empty means there is nothing to delete, and a
        /// matching name skips the download.
        /// </summary>
        private string lastfileName;

        [StructLayout(LayoutKind.Sequential)]
        struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleDC(IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteDC(IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("gdi32.dll")]
        private static extern int BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height,
            IntPtr hdcSrc, int xSrc, int ySrc, int rop);

        [DllImport("user32.dll")]
        private static extern bool ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        private const int SRCCOPY = 0x00CC0020;

        /// <summary>
        /// Looked up once, when the object is created, so the window check only passes if the game
        /// was already open then.
        /// </summary>
        IntPtr hwnd = FindWindow(null, "World of Warcraft");
        /// <summary>
        /// Marker pixels read black when the add-on has reset them.
        /// </summary>
        Color colorReset = Color.Black; 
        /// <summary>
        /// Async void: the caller does not wait, so later ticks run while the request is pending.
        /// processDownload stops them from starting another request.
        /// </summary>
        public async void DownloadFile(string key, string nameFile)
        {
            var fullPath = partUrl + nameFile;
            var urlDownload = destination + nameFile;
            if (!System.IO.File.Exists(fullPath))
            {
                // Sprawdź, czy plik istnieje, jak nie to utwórz go
                if (!File.Exists(fullPath))
                {
                    using (var tempFile = File.Create(fullPath))
                    {
                    }
                }
            }
            Console.WriteLine("NEW NAME:" + nameFile + "      last name: " + lastfileName);
            // Skips the download when this recording is already the one on disk.
            if (!string.IsNullOrEmpty(fullPath) && lastfileName != nameFile)
            {
                if (!processDownload)
                {
                    // FileMode.Create truncates any earlier content before the request is sent.
                    using (var fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write))
                    {
                        using (var httpClient = new HttpClient())
                        {
                            try
                            {
                                // Ustaw klucz API w nagłówku HTTP
                                processDownload = true;
                                httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + key);
                                // Pobierz plik i zapisz go do pliku
                                byte[] responseBytes = await httpClient.GetByteArrayAsync(urlDownload);
                                fileStream.Write(responseBytes, 0, responseBytes.Length);
                                Console.WriteLine("Plik został pobrany i zapisany pomyślnie. do :" + fullPath);
                                processDownload = false;
                                // Set only after a successful write, so a failed download is tried
                                // again on the next tick.
                                lastfileName = nameFile;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("Wystąpił błąd podczas pobierania pliku: " + ex.Message);
                            }
                        }
                    }
                    // Reset on both paths, so an exception does not leave downloads blocked.
                    processDownload = false;
                }
            }
        }
        private void RunFile(string url)
        {
            // A new player replaces the old one. Play returns at once and the sound plays in the
            // background.
            player = new System.Media.SoundPlayer(url);
            player.Play();
        }

        private void StopFile()
        {
            if (player != null)
            {
                player.Stop();
            }
        }

        /// <summary>
        /// Deletes the recording and recreates an empty file under the same name. Any IO error is
        /// swallowed.
        /// </summary>
        private void DeleteFile(string nameFile)
        {
            var fullPath = partUrl + nameFile;
            if (System.IO.File.Exists(fullPath))
            {
                // Sprawdź, czy plik istnieje, jak nie to utwórz go
                try
                {
                    System.IO.File.Delete(fullPath);
                    if (!File.Exists(fullPath))
                    {
                        using (var tempFile = File.Create(fullPath))
                        {
                        }
                    }
                    // Cleared so the same recording downloads again if its markers come back.
                    lastfileName = "";
                    Console.WriteLine("DELETE");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads one pixel of the whole desktop (GetDC with no window), using screen coordinates.
        /// </summary>
        private Color GetPixelColor(int x, int y)
        {
            IntPtr hDC = GetDC(IntPtr.Zero);
            IntPtr memDC = CreateCompatibleDC(hDC);
            IntPtr bitmap = CreateCompatibleBitmap(hDC, 1, 1);
            IntPtr oldBitmap = SelectObject(memDC, bitmap);

            BitBlt(memDC, 0, 0, 1, 1, hDC, x, y, SRCCOPY);

            Color pixelColor;
            using (Bitmap image = Image.FromHbitmap(bitmap))
            {
                pixelColor = image.GetPixel(0, 0);
            }

            // The old bitmap is selected back before our bitmap is deleted, because a bitmap still
            // selected into a DC cannot be freed.
            SelectObject(memDC, oldBitmap);
            DeleteObject(bitmap);
            DeleteDC(memDC);
            ReleaseDC(IntPtr.Zero, hDC);

            return pixelColor;
        }

        /// <summary>
        /// Runs each tick. Until the key, the colours and the window have all passed, it only
        /// verifies. After that it decodes three marker pixels into a file name.
        /// </summary>
        public async Task DetectMarkers()
        {
            System.Console.WriteLine("Tick");
            Color questColor = GetPixelColor(0, 0);
            var npcColor = Color.Black;
            var statusColor = Color.Black;
            // Marker spacing depends on the client type set by CheckStatus. Pixels 0, 5 and 10 are
            // used on classic, and 0, 4 and 8 otherwise.
            if (AppStatus.isClassic)
            {
                npcColor = GetPixelColor(5, 0);
                statusColor = GetPixelColor(10, 0);
            }
            else
            {
                npcColor = GetPixelColor(4, 0);
                statusColor = GetPixelColor(8, 0);
            }
            if (!correctRunProgram)
            {
                System.Console.WriteLine("veryficate");
                processVeryfication = true;
                System.Console.WriteLine("Return key 1");
                infoColors = "";
                infoKey = "";
                System.Console.WriteLine("Return key 2");
                if (!correctKey && lastKey != currentKey)
                {
                    // A probe for a fixed recording. Any success status means the key is accepted.
                    string testFileUrl = destination + "26389-197-accept.wav";
                    bool? keyAnswer = await CheckConnectionWithKey(currentKey, testFileUrl);
                    correctKey = keyAnswer == true;
                    System.Console.WriteLine("Return key 3");
                    // Without an answer from the server the key stays unchecked, so the next tick
                    // asks again.
                    if (keyAnswer != null) lastKey = currentKey;
                }
                if (!correctColors)
                {
                    // Passes once the quest and speaker pixels are both black, which is the
                    // add-on's reset state. Once true it stays true.
                    if (questColor.ToArgb() == colorReset.ToArgb() && npcColor.ToArgb() == colorReset.ToArgb())
                    {
                        correctColors = true;
                        infoColors = "Game is Run Correct";
                    }
                }
                System.Console.WriteLine("Return colors");
                if (!correctColors) infoColors = "Wait For Run Game.."; else infoColors = "Game is Run Correct";
                System.Console.WriteLine("Return game");
                if (!correctGameWindow) 
                {
                    if (hwnd != IntPtr.Zero)
                    {
                        correctGameWindow = true;
                        infoGameWindow = "Okno gry Odnalezione";
                    } 
                }
                System.Console.WriteLine("Return window");
                if (!correctGameWindow) infoGameWindow = "Okno gry Nieodnalezione"; else infoGameWindow = "Okno gry Odnalezione";
                // "Invalid key" is shown only after the current key has actually been checked.
                if (correctKey) infoKey = "Połączono"; else if (!correctKey && lastKey == currentKey) infoKey = "Klucz Niepoprawny";
                System.Console.WriteLine("Return stat");
                System.Console.WriteLine("Status: " + infoKey + " - " + infoGameWindow + " - " + infoColors);
                if (!correctKey)
                    System.Console.WriteLine("Wpisz poprawny Klucz: ");
                System.Console.WriteLine("Return 1");
                // All three checks must pass. After that, verification never runs again in this
                // process.
                if ( (correctColors && correctKey) && correctGameWindow)
                {
                    EventsApp.UpdateInfo(infoKey);
                    processVeryfication = false;
                    correctRunProgram = true;
                }
                else
                {
                    System.Console.WriteLine("Return");
                    if (string.IsNullOrEmpty(currentKey)) infoKey = "";
                    EventsApp.UpdateInfo(infoKey);
                    processVeryfication = false;
                    // Nothing is decoded or downloaded until verification passes.
                    return;
                }
                System.Console.WriteLine("Return 2");
            }
            
            var npc = ParseToID(npcColor);
            var status = ParseToSuffix(statusColor);
            // Gives quest-speaker-stage.wav. For example, pixel (123,145,167) with speaker
            // (110,120,130) and red 215 on statusColor gives "234567-102030-progress.wav".
            string final = ParseToID(questColor) + "-" + npc + "-" + status+".wav";

            System.Console.WriteLine("nr QUEST: " + final);
            System.Console.WriteLine("nr NPC: " + npc);
            // Black quest and speaker pixels give empty IDs, which produces "--accept.wav".
            if (final != "--accept.wav" && !string.IsNullOrEmpty(npc) && !string.IsNullOrEmpty(status))
            {
                DownloadFile(currentKey, final);
            }
            else if(!string.IsNullOrEmpty(lastfileName))
            {
                // The markers were cleared, so the last recording is removed.
                DeleteFile(lastfileName);
            }
        }
        /// <summary>
        /// Returns true for any 2xx status. For a non-success status it sets infoKey and returns
        /// false, and for an HttpRequestException it sets infoKey and returns null. Other
        /// exceptions, such as a timeout, are not caught here.
        /// </summary>
        private async Task<bool?> CheckConnectionWithKey(string apiKey, string url)
        {
            using (var httpClient = new HttpClient())
            {
                // Ustaw klucz API w nagłówku HTTP
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);

                try
                {
                    // Pobierz plik pod wskazanym adresem URL
                    var response = await httpClient.GetAsync(url);

                    if (response.IsSuccessStatusCode)
                    {
                        // Połączenie z serwerem jest poprawne i udało się uzyskać dostęp do pliku
                        return true;
                    }
                    else
                    {

                        // Wystąpił błąd podczas pobierania pliku
                        infoKey = "Klucz autoryzacyjny jest Nieprawidłowy";
                        return false;
                    }
                }
                catch (HttpRequestException)
                {
                    // Wystąpił błąd podczas połączenia z serwerem
                    infoKey = "Błąd podczas połączenia z serwerem";
                    return null;
                }
            }
        }

        /// <summary>
        /// ToString of a member becomes the file-name suffix, so renaming a member changes which
        /// files are requested.
        /// </summary>
        enum ProcessType
        {
            accept,
            complete,
            progress,
        }

        /// <summary>
        /// Drops the first decimal digit of each channel and joins the rest. For example,
        /// (200,9,31) gives "00" + "" + "1" = "001". A channel below 10 adds nothing.
        /// </summary>
        private string ParseToID(Color color)
        {
            string r = color.R.ToString();
            string g = color.G.ToString();
            string b = color.B.ToString();

            // Usuwanie pierwszego znaku (cyfry) z otrzymanego ciągu
            string rRest = r.Remove(0, 1);
            string gRest = g.Remove(0, 1);
            string bRest = b.Remove(0, 1);

            return rRest + gRest + bRest;
        }
        /// <summary>
        /// Only the first decimal digit of red counts. 1 gives accept, 2 gives progress, 3 gives
        /// complete, and anything else gives accept. For example, R=215 gives progress.
        /// </summary>
        private string ParseToSuffix(Color color)
        {
            string r = color.R.ToString();
            ProcessType type = ProcessType.accept;
            if (r[0] == '1')
                type = ProcessType.accept;
            else if (r[0] == '2')
                type = ProcessType.progress;
            else if (r[0] == '3')
                type = ProcessType.complete;

            return type.ToString();
        }

        /// <summary>
        /// Clamps before formatting, so (300,-5,16) gives "#FF0010".
        /// </summary>
        public String RgbToHex(int r, int g, int b)
        {
            // Przytnij wartości RGB do zakresu 0-255
            r = Math.Max(0, Math.Min(255, r));
            g = Math.Max(0, Math.Min(255, g));
            b = Math.Max(0, Math.Min(255, b));

            // Konwertuj wartości RGB do formatu heksadecymalnego
            return string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
        }



        public void OnProcessExit(object sender, EventArgs e)
        {
            DeleteFile(lastfileName);
        }
        /// <summary>
        /// The next verification tick sees that this key differs from lastKey and checks it.
        /// </summary>
        public void OnOK(string key)
        { 
            currentKey = key;
        }

        /// <summary>
        /// Classic when the folder four GetParent steps above the executable contains "_classic_".
        /// The first step only strips the trailing separator. For example,
        /// G\_classic_\Interface\AddOns\Tool\ resolves to "_classic_". The walk stops early at a
        /// root.
        /// </summary>
        public void CheckStatus()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            for (int i = 0; i < 4; i++)
            {
                DirectoryInfo directory = Directory.GetParent(path);
                if (directory == null)
                {
                    break; // Jeżeli katalog nie ma rodzica, to przerwij pętlę
                }
                path = directory.FullName;
            }
            string directoryName = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar));
            AppStatus.isClassic = directoryName.Contains("_classic_");
        }

        public void ChangeGraphic()
        {
        }
        public void OnTick()
        {
            System.Console.WriteLine("On Tick");
            // Not awaited, so ticks can overlap while verification waits on the server.
            DetectMarkers();
        }

        /// <summary>
        /// Reads pixel (1,1) of the game window through desktop duplication every 500 ms. It stops
        /// on a SharpDX error or when the pixel falls outside the output, and it always returns
        /// null.
        /// </summary>
        private Bitmap FindBitmap()
        {

            RECT rect;
            string windowName = "World of Warcraft";
            IntPtr hwnd = FindWindow(null, windowName);
            if (hwnd == IntPtr.Zero)
            {
                Console.WriteLine("Nie znaleziono okna gry.");
                return null;
            }
            else
            {
                Console.WriteLine("Znaleziono okno gry.");
            }
            GetWindowRect(hwnd, out rect);
            Console.WriteLine($"Pozycja okna: Lewo = {rect.Left}, Góra = {rect.Top}, Prawo = {rect.Right}, Dół = {rect.Bottom}");
            // Uses the first monitor that the window overlaps.
            var screen = Screen.AllScreens.FirstOrDefault(s => s.Bounds.IntersectsWith(new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top)));
            if (screen == null)
            {
                Console.WriteLine("Nie znaleziono odpowiedniego monitora dla okna gry.");
                return null;
            }

            Console.WriteLine($"Monitor: {screen.DeviceName}");

            Factory1 factory = new Factory1();
            // Only outputs of adapter 0 are searched.
            Adapter adapter = factory.GetAdapter(0);
            SharpDX.Direct3D11.Device device = new SharpDX.Direct3D11.Device(adapter);

            Output desiredOutput = adapter.Outputs.FirstOrDefault(o => o.Description.DeviceName == screen.DeviceName);
            if (desiredOutput == null)
            {
                Console.WriteLine("Nie znaleziono odpowiedniego wyjścia dla monitora.");
                device.Dispose();
                adapter.Dispose();
                factory.Dispose();
                return null;
            }

            Output1 output = desiredOutput.QueryInterface<Output1>();
            Texture2DDescription textureDescription = new Texture2DDescription
            {
                CpuAccessFlags = CpuAccessFlags.Read,
                BindFlags = BindFlags.None,
                Format = SharpDX.DXGI.Format.B8G8R8A8_UNorm,
                Width = output.Description.DesktopBounds.Right - output.Description.DesktopBounds.Left,
                Height = output.Description.DesktopBounds.Bottom - output.Description.DesktopBounds.Top,
                OptionFlags = ResourceOptionFlags.None,
                MipLevels = 1,
                ArraySize = 1,
                SampleDescription = { Count = 1, Quality = 0 },
                Usage = ResourceUsage.Staging
            };

            Console.WriteLine($"Rozmiar tekstury: Szerokość = {textureDescription.Width}, Wysokość = {textureDescription.Height}");

            using (Texture2D texture = new Texture2D(device, textureDescription))
            using (OutputDuplication duplicatedOutput = output.DuplicateOutput(device))
            {
                while (true)
                {
                    try
                    {
                        SharpDX.DXGI.Resource savedTexture;
                        OutputDuplicateFrameInformation frameInfo;
                        // Waits up to 1000 ms. A timeout throws SharpDXException and ends the
                        // loop.
                        duplicatedOutput.AcquireNextFrame(1000, out frameInfo, out savedTexture);

                        using (var tempTexture = savedTexture.QueryInterface<Texture2D>())
                        {
                            // The acquired frame is valid only until ReleaseFrame, so it is copied
                            // into the CPU-readable staging texture first.
                            device.ImmediateContext.CopyResource(tempTexture, texture);
                        }

                        duplicatedOutput.ReleaseFrame();

                        SharpDX.DataBox db = device.ImmediateContext.MapSubresource(texture, 0, MapMode.Read, SharpDX.Direct3D11.MapFlags.None);
                        SharpDX.DataStream stream = new SharpDX.DataStream(db.DataPointer, db.RowPitch * texture.Description.Height, true, false);

                        int x = 1; // Przykładowa wartość x, wskazująca położenie piksela w oknie gry
                        int y = 1; // Przykładowa wartość y, wskazująca położenie piksela w oknie gry

                        // Obliczenie współrzędnych względem tekstury
                        int screenX = rect.Left - screen.Bounds.Left + x;
                        int screenY = rect.Top - screen.Bounds.Top + y;

                        Console.WriteLine($"Współrzędne w teksturze: screenX = {screenX}, screenY = {screenY}");

                        if (screenX < 0 || screenY < 0 || screenX >= textureDescription.Width || screenY >= textureDescription.Height)
                        {
                            Console.WriteLine("Współrzędne piksela wykraczają poza rozmiar tekstury.");
                            device.ImmediateContext.UnmapSubresource(texture, 0);
                            savedTexture.Dispose();
                            break;
                        }

                        // Rows may be padded, so the row offset uses RowPitch and not width*4.
                        // Each B8G8R8A8 pixel is 4 bytes.
                        stream.Seek((screenY * db.RowPitch) + (screenX * 4), System.IO.SeekOrigin.Begin);
                        byte[] buffer = new byte[4];
                        stream.Read(buffer, 0, 4);

                        // Bytes are stored as B,G,R,A, so they are reversed into ARGB.
                        Color pixelColor = Color.FromArgb(buffer[3], buffer[2], buffer[1], buffer[0]);
                        Console.WriteLine($"Kolor piksela: {pixelColor}");

                        device.ImmediateContext.UnmapSubresource(texture, 0);
                        savedTexture.Dispose();

                        Console.WriteLine("Naciśnij Enter, aby pobrać kolejny piksel, lub Q aby wyjść.");
                        System.Threading.Thread.Sleep(500);
                    }
                    catch (SharpDX.SharpDXException ex)
                    {
                        Console.WriteLine("Wystąpił błąd: " + ex.Message);
                        break;
                    }
                }
            }

            device.Dispose();
            factory.Dispose();
            return null;
        }
    }
}
