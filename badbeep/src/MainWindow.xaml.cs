/*
 * Shows a label, prefixed with the first command-line argument when one is given, whose colour
 * cycles through three brushes once per second, and shuts the application down on the ninth timer
 * tick. A non-empty second argument starts playback of an audio file when the window is built. A
 * left-button press anywhere on the window drags it.
 */
using System;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Timers;

namespace badbeep
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private DispatcherTimer dispatcherTimer = null;
        /// <summary>
        /// Counts timer ticks; it picks the brush by modulo 3 and ends the app once it reaches 8.
        /// </summary>
        private int changecount = 0;
        private string InputArg0 = "";
        private string InputArg1 = "";
        private SolidColorBrush[] colorarr = new SolidColorBrush[3];
        public MainWindow()
        {
            InitializeComponent();
            // Program fills these before the window is built; an empty string means the argument
            // was absent.
            InputArg0 = Program.InputArg0;
            InputArg1 = Program.InputArg1;
            if (InputArg0 != "")
            {
                thetxt.Content = "差评:" + InputArg0;
            }
            colorarr[0] = new SolidColorBrush(
              Color.FromArgb(255, 250, 23, 16));
            colorarr[1] = new SolidColorBrush(
              Color.FromArgb(255, 250, 240, 16));
            colorarr[2] = new SolidColorBrush(
              Color.FromArgb(255, 25, 23, 250));
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
            dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
            dispatcherTimer.Start();
            if (InputArg1 != "")
            {
                // Only whether the second argument is present matters; its text is never used.
                mediaElement1.Source = new Uri("dddd.mp3", UriKind.RelativeOrAbsolute);
                mediaElement1.Play();
            }
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Trace: ticks see changecount 0 to 8, giving brushes 0,1,2,0,1,2,0,1,2; the
            // post-increment compares the old value, so the ninth tick, about nine seconds in,
            // calls Shutdown.
            int index = changecount % 3;
            thetxt.Foreground = colorarr[index];
            if(changecount++>=8){
                //shut down 
                System.Windows.Application.Current.Shutdown();
            }
        }

        private void mediaElement1_MediaOpened(object sender, RoutedEventArgs e)
        {

        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove moves the window while the button is held; any exception it raises is
                // ignored.
                this.DragMove();
            }
            catch{ }
        }
    }
}
