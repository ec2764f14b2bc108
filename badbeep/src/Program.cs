/*
 * Entry point that stores up to two command-line arguments in static fields, then builds the
 * application and main window and runs the message loop.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace badbeep
{
    class Program
    {
        public static string InputArg0 = "";
        public static string InputArg1 = "";
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length >= 1)
            {
                InputArg0 = args[0];
            }
            if (args.Length >= 2)
            {
                InputArg1 = args[1];
            }
            // The arguments must already be stored here, because the MainWindow constructor reads
            // these fields.
            App app = new App();
            app.InitializeComponent();
            MainWindow mainwin = new MainWindow();
            app.MainWindow = mainwin;
            app.Run();
        }
    }
}
