using System;
using System.IO.Compression;
using System.Windows.Forms;

namespace Loaded
{
    internal class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Console.WriteLine("1");
            Loaded.Load load = new Loaded.Load();
            // Must run before any tick, so the marker positions match the client type.
            load.CheckStatus();
            Console.WriteLine("2");
            // Ensures the last downloaded recording is deleted when the process exits.
            AppDomain.CurrentDomain.ProcessExit += load.OnProcessExit;
          
            Console.WriteLine("log ok");
            EventsApp.ClickOk = load.OnOK;
            Console.WriteLine("log tick");
            EventsApp.Tick = load.OnTick;
           
            Console.WriteLine("3");
            var desktop = new Form1();
            Console.WriteLine("runform");
            Application.Run(desktop);

        }
    }
}
