/*
 * Counts down once per second in MainText and shuts the application down when the count runs out
 * or when the label or icon is clicked. The constructor's timer drives each step from the resttime
 * counter, and hovering the icon brightens it and its text.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace CountDown
{
    public partial class MainWindow : Window
    {
        System.Windows.Threading.DispatcherTimer dispatcherTimer = null;
        int resttime = 60;
        public MainWindow()
        {
            InitializeComponent();
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
            dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
            dispatcherTimer.Start();      
        }
        void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Post-decrement shows the value before subtracting: the first tick shows 60 and
            // leaves 59, so the tick showing 1 leaves 0 and shuts down after 60 ticks.
            MainText.Text=((resttime--).ToString());
            if (resttime <= 0)
            {         
                Application.Current.Shutdown();
            }
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void hidico_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void hidico_MouseEnter(object sender, MouseEventArgs e)
        {
            hidetxt.Opacity = 1;
            hidico.Opacity = 1;
        }

        private void hidico_MouseLeave(object sender, MouseEventArgs e)
        {
            // Drops back to the dimmed 0.7 that MouseEnter lifted to full opacity.
            hidetxt.Opacity = 0.7;
            hidico.Opacity = 0.7;
        }
    }
}
