/*
 * Plays one video file in a window with custom drag, maximize and close labels. The MediaElement
 * runs in manual mode. On Loaded it is played briefly and then paused, MediaOpened sets the slider
 * range and total time, and a fast DispatcherTimer copies the current position into the slider and
 * the elapsed-time label. Clicking the video toggles play and pause through isPause, and moving
 * the slider seeks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;

namespace PrivaZo
{
    /// <summary>
    /// VideoPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayer : Window
    {
        /// <summary>
        /// True while playing, whatever the name says: the click handlers pause when it is set and
        /// play when it is clear. It starts false, so the first click plays.
        /// </summary>
        private bool isPause;

        public VideoPlayer(string path)
        {
            InitializeComponent();
            vplayer.Source = new Uri(path, UriKind.RelativeOrAbsolute);

            // With Manual, playback is driven only by the Play, Pause and Stop calls.
            vplayer.LoadedBehavior = MediaState.Manual;
            vplayer.MediaOpened += new RoutedEventHandler(vplayer_MediaOpened);
            this.Loaded += new RoutedEventHandler(VideoPlayer_Loaded);
            vplayer.MouseLeftButtonDown += new MouseButtonEventHandler(vplayer_MouseLeftButtonDown);


            DispatcherTimer my_DispatcherTimer = new DispatcherTimer();

            // The TimeSpan(long) overload counts ticks, so 1000 ticks is 0.1 ms, and the timer
            // fires as often as the dispatcher allows.
            my_DispatcherTimer.Interval = new TimeSpan(1000);

            my_DispatcherTimer.Start();
            my_DispatcherTimer.Tick += new EventHandler(timer_Tick);
            // Stopping the timer on Closed keeps it from reading the player after the window is
            // gone.
            this.Closed += (sender, e) => my_DispatcherTimer.Stop();

            setmax.MouseLeftButtonDown += new MouseButtonEventHandler(setmax_MouseLeftButtonDown);

            vclose.MouseLeftButtonDown += new MouseButtonEventHandler(vclose_MouseLeftButtonDown);
            pmenu.MouseLeftButtonDown += new MouseButtonEventHandler(pmenu_MouseLeftButtonDown);
        }

        private void pmenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException when the left button is not down, and
                // that exception is swallowed here.
                this.DragMove();
            }
            catch (Exception)
            {
                
            }
        }

        private void vclose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closing the media first releases the file before the window goes.
            vplayer.Close();
            this.Close();
        }

        private void setmax_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any state other than Normal, Minimized included, goes back to Normal.
            if (this.WindowState == WindowState.Normal)
            {
                this.WindowState = WindowState.Maximized;
            }
            else
            {
                this.WindowState = WindowState.Normal;
            }
        }


        private void vplayer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isPause)
            {
                vplayer.Pause();
                isPause = false;
            }
            else
            {
                isPause = true;
                vplayer.Play();
            }
        }
        void timer_Tick(object sender, EventArgs e)
        {
            // 进度条
            TimeLine.Value = vplayer.Position.TotalMilliseconds;
            // A position of 125.7 s gives minute 2 and second 5, shown as 02:05; past 99 minutes
            // the minute part has three digits.
            int minute = (int)(vplayer.Position.TotalSeconds / 60);
            string m = minute.ToString();
            if (minute < 10)
            {
                m = "0" + m;
            }
            int second = (int)(vplayer.Position.TotalSeconds % 60);
            string s = second.ToString();
            if (second < 10)
            {
                s = "0" + s;
            }
            ftime.Content = m + ":" + s;
        }

        private void VideoPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            InitializePropertyValues();
            vplayer.Play();
            // The sleep blocks the UI thread for 100 ms between Play and Pause, leaving the video
            // paused near its start.
            System.Threading.Thread.Sleep(100);
            vplayer.Pause();
        }
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (isPause)
            {
                vplayer.Pause();
                isPause = false;
            }
            else { isPause = true; vplayer.Play(); }
        }

        private void Pause_Click(object sender, RoutedEventArgs e)
        {
            vplayer.Pause();
        }

        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            vplayer.Stop();
        }

        private void ChangeMediaVolume(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // MediaElement volume runs from 0 to 1.
            vplayer.Volume = Volume.Value;
        }
        private void InitializePropertyValues()
        {
            // Applies the slider's starting value before the first Play.
            vplayer.Volume = Volume.Value;
        }

        void vplayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            // The slider counts milliseconds, matching what timer_Tick writes; NaturalDuration is
            // known only once the media is open.
            TimeLine.Maximum = vplayer.NaturalDuration.TimeSpan.TotalMilliseconds;
            int minute = (int)(vplayer.NaturalDuration.TimeSpan.TotalSeconds / 60);
            string m = minute.ToString();
            if (minute < 10)
            {
                m = "0" + m;
            }
            int second = (int)(vplayer.NaturalDuration.TimeSpan.TotalSeconds % 60);
            string s = second.ToString();
            if (second < 10)
            {
                s = "0" + s;
            }
            mtime.Content = m + ":" + s;
        }

        #region 拖动进度条事件
        private void TimeLine_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int SliderValue = (int)TimeLine.Value;
            // Overloaded constructor takes the arguments days, hours, minutes, seconds, milliseconds.
            // Create a TimeSpan with miliseconds equal to the slider value.
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, SliderValue);
            // The int cast drops fractions, so a slider value of 12345.9 seeks to 12.345 s.
            vplayer.Position = ts;
        }
        #endregion
    }
}
