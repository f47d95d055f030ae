/*
 * Builds the hot-video start page from three data sources: a rotating picture with one dot per
 * news image, a grid of video thumbnails, and a list of news rows. The constructor fills each
 * panel once. A DispatcherTimer advances the picture every three seconds, using the pos field as
 * the shared index, and runs only while the page is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Windows.Media.Imaging;

namespace PrivaZo.Video
{
    /// <summary>
    /// HotVideo.xaml 的交互逻辑
    /// </summary>
    public partial class HotVideo : PageFunction<string>
    {
        public HotVideo()
        {
            InitializeComponent();


            ImageListBind();

            VideoHotBind();

            NewsBind();
        }

        #region 图片滚动

        /// <summary>
        /// Index of the dot to highlight on the next tick; it wraps to 0 after the last one.
        /// </summary>
        private int pos = 0;
        private void ImageListBind()
        {
            var libimage = Data.NewsData.GetNewsImage();
            ImagePoint.Children.Clear();
            foreach (var model in libimage)
            {
                var img = new Image();
                img.Height = 13;
                img.Width = 13;
                img.Source = new BitmapImage(new Uri("Resources/dot1.png",UriKind.RelativeOrAbsolute));
                // The full picture is carried in the dot's Tag; model.path must be an absolute
                // URI, since no UriKind is given.
                img.Tag = new BitmapImage(new Uri(model.path));
                ImagePoint.Children.Add(img);
            }

            var timer = new DispatcherTimer();

            // Enabling starts the timer right away, before Loaded also calls Start.
            timer.IsEnabled = true;

            timer.Tick += new EventHandler(timer_Tick);

            timer.Interval=new TimeSpan(0,0,3);

            // Stopped while the page is away, so a page left behind stops ticking.
            this.Loaded += (sender, e) => timer.Start();
            this.Unloaded += (sender, e) => timer.Stop();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // With no images there is nothing to rotate, and indexing Children would throw.
            if (ImagePoint.Children.Count == 0)
            {
                return;
            }
            foreach (Image item in ImagePoint.Children)
            {
                item.Source = new BitmapImage(new Uri("Resources/dot1.png", UriKind.RelativeOrAbsolute));
            }
            var point = (Image)ImagePoint.Children[pos];
            point.Source = new BitmapImage(new Uri("Resources/dot2.png", UriKind.RelativeOrAbsolute));
            HotImage.Source = (BitmapImage) point.Tag;
            // With three images pos runs 0, 1, 2, 0, so each picture shows for three seconds in
            // turn.
            pos = pos + 1;
            if (pos == ImagePoint.Children.Count)
            {
                pos = 0;
            }
        }
        #endregion

        #region 视频区域
        private void VideoHotBind()
        {
            // Pages 1 and 2 are joined into one list; the news region below does the same.
            var list = Data.VideoData.GetHotVideo(1);
            list.AddRange(Data.VideoData.GetHotVideo(2));
            newvideolist.Children.Clear();
            foreach (var model in list)
            {
                var border = new Border();
                border.Width = 170;
                border.Height = 88;
                border.BorderThickness = new Thickness(1);
                border.Margin = new Thickness(3);
                // Each thumbnail is a fixed 170 by 88 border painted with the video's image, and
                // no click handler is attached.
                border.Background = new ImageBrush(new BitmapImage(new Uri(model.image,UriKind.RelativeOrAbsolute)));
                newvideolist.Children.Add(border);
            }
        }

        #endregion

        #region 新闻区域
        private void NewsBind()
        {
            var list = Data.NewsData.GetNews(1);
            list.AddRange(Data.NewsData.GetNews(2));
            newslist.Children.Clear();
            foreach (var model in list)
            {
                var grid = new Grid();
                grid.Height = 24;
                grid.Width=424;
                grid.Margin =new Thickness(3);
                var img = new Image();
                // The row is laid out by margins inside a 424-wide grid: the dot keeps the left 29
                // pixels, the title sits 21 from the left and 49 from the right, and the time
                // starts at 373.
                img.Margin = new Thickness(0, 0, 395, 0);
                img.Source = new BitmapImage(new Uri("Resources/dot3.png", UriKind.RelativeOrAbsolute));
                var lable1 = new Label();
                lable1.Content=model.title;
                lable1.Margin=new Thickness(21,0,49,0);
                var lable2 = new Label();
                lable2.Content =model.time;
                lable2.Margin = new Thickness(373, 0, 0, 0);
                grid.Children.Add(img);
                grid.Children.Add(lable1);
                grid.Children.Add(lable2);
                newslist.Children.Add(grid);
            }
        }
        #endregion
    }
}
