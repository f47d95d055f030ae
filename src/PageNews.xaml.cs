/*
 * News page that fills four areas when it is constructed: a rotating headline image with dot
 * indicators, a list of news links, a top message and a strip of hot videos. One worker thread
 * runs the four binders in order. Each binder fetches its data on that thread, then blocks on
 * Dispatcher.Invoke while the UI elements are built. The image area is driven by a three-second
 * DispatcherTimer that moves a shared index through the indicator dots.
 */
using PrivaZo.Data;
using PrivaZo.Mode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;
namespace PrivaZo
{
    public partial class PageNews : PageFunction<string>
    {
        public PageNews()
        {
            InitializeComponent();
            // Because Invoke is synchronous, the binders finish their UI work one after another,
            // each waiting for the UI thread.
            new Thread(() =>
            {
                ImageListBind();
                NewsBind();
                TopMsgBind(); 
                VideoHotBind();
            }) .Start();            
        }
        #region 图片
       /// <summary>
       /// Adds one indicator dot per image and stores the image data in the dot's Tag, where
       /// timer_Tick reads it later.
       /// </summary>
       void ImageListBind() 
        {
            List<ImageMode> li = NewsData.GetNewsImage();
            this.Dispatcher.Invoke(new Action(() =>
            {
                ImagePoint.Children.Clear();
                foreach (ImageMode item in li) 
                {
                    Image img = new Image();
                    img.Height = 13;
                    img.Width = 13;                    
                    img.Source = new BitmapImage(new Uri("Resources/dot1.png", UriKind.RelativeOrAbsolute));
                    img.Tag = item;
                    ImagePoint.Children.Add(img);
                }
                System.Windows.Threading.DispatcherTimer dt = new DispatcherTimer();
                // Setting IsEnabled starts the timer at once; the Loaded and Unloaded handlers
                // then restart and pause it as the page enters and leaves the visual tree.
                dt.IsEnabled = true;
                dt.Tick+=new EventHandler(timer_Tick) ;
                dt.Interval = new TimeSpan(0, 0, 3);
                this.Loaded += (sender, e) => dt.Start();
                this.Unloaded += (sender, e) => dt.Stop();
                // HotImage.Tag holds the url of the slide shown most recently, set by timer_Tick.
                HotImage.MouseLeftButtonDown += new MouseButtonEventHandler(HotImage_MouseLeftButtonDown);
            }));
        }
        private void HotImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Common.RunLink((sender as Image).Tag.ToString());
        }
        /// <summary>
        /// Advances the slideshow: every dot resets to the plain image, the dot at pos is
        /// highlighted and its picture shown, then pos moves on and wraps. With three images pos
        /// goes 0, 1, 2, 0. Nothing happens while there are no dots.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (ImagePoint.Children.Count == 0)
            {
                return;
            }
            foreach (Image img in ImagePoint.Children)
            {
                img.Source = new BitmapImage(new Uri("Resources/dot1.png", UriKind.RelativeOrAbsolute));
            }          
            Image lis =  ImagePoint.Children[pos] as Image;
            lis.Source =new BitmapImage(new Uri("Resources/dot2.png", UriKind.RelativeOrAbsolute));
            ImageMode im = lis.Tag as ImageMode;
            // The picture is loaded from its path on first display and cached on the ImageMode, so
            // later rounds reuse it.
            if (im.image == null) 
            {
                im.image = new BitmapImage(new Uri(im.path));
            }
            HotImage.Source = im.image;
            HotImage.Tag = im.url;
            pos++;
            if (pos == ImagePoint.Children.Count)
            {
                pos = 0;
            }          
        }
        /// <summary>
        /// Index of the next slide to show; only timer_Tick reads or changes it, on the UI thread.
        /// </summary>
        int pos = 0;
        #endregion
        #region 热门视频
        /// <summary>
        /// Builds one clickable tile per hot video, with the video's image as the background and
        /// its url in Tag for the player.
        /// </summary>
        void VideoHotBind() 
        {
            List<VideoMode> l = VideoData.GetHotVideo(1);
           this.Dispatcher.Invoke(new Action(()=> 
           {
               newvideolist.Children.Clear();
               foreach (VideoMode item in l)
               {
                   Border brd = new Border();
                   brd.Width = 170;
                   brd.Height = 88;
                   brd.BorderThickness = new Thickness(1);
                   brd.Margin = new Thickness(3);
                   brd.Tag = item.url;
                   brd.Background = new ImageBrush(new BitmapImage(new Uri(item.image,UriKind.RelativeOrAbsolute))); 
                   brd.MouseLeftButtonDown += new MouseButtonEventHandler(b_MouseLeftButtonDown);
                   newvideolist.Children.Add(brd);
               }
           }));
        }
        private void b_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the player modally for the url stored on the tile.
            VideoPlayer vp = new VideoPlayer((sender as Border).Tag.ToString());
            vp.ShowDialog();
        }
        #endregion
        #region 前台新闻
        /// <summary>
        /// Lists the items of GetNews(1) followed by those of GetNews(2). Each row holds a bullet,
        /// a clickable title carrying the link in Tag, and the time.
        /// </summary>
        void NewsBind()
        {
            List<NewsMode> news = NewsData.GetNews(1);
            news.AddRange(NewsData.GetNews(2));
            this.Dispatcher.Invoke(new Action(() => 
            {
                newslist.Children.Clear();
                foreach (NewsMode item in news)
                {
                    Grid grd = new Grid();
                    grd.Height = 24;
                    grd.Width= 424;
                    grd.Margin= new Thickness(3);
                    Image img = new Image();
                    img.Margin= new Thickness(0,0,395,0);
                    img.Source = new BitmapImage(new Uri("Resources/dot3.png", UriKind.RelativeOrAbsolute));
                    Label lb = new Label();
                    lb.Content = item.title;
                    lb.Tag = item.link;
                    lb.MouseLeftButtonDown+=new MouseButtonEventHandler(l_MouseLeftButtonDown);
                    lb .Margin =new Thickness(21,0,100,0);
                    Label mb = new Label();
                    mb.Content = item.time;
                    mb.Margin=new Thickness(329,0,0,0);
                    grd.Children.Add(img);
                    grd.Children.Add(lb);
                    grd.Children.Add(mb);
                    newslist.Children.Add(grd);
                }
            }));
        }
        void l_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PrivaZo.Common.RunLink((sender as Label).Tag.ToString());
        }
        #endregion
        #region 顶部信息
        /// <summary>
        /// Fetches GetNews(1) again and shows its first item as the header title and text; when
        /// that list is empty the header is left as it is.
        /// </summary>
        void TopMsgBind() 
        {
            NewsMode top = NewsData.GetNews(1).FirstOrDefault();
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (top != null)
                {
                    msgtitle.Content = top.title;
                    msgcontnet.Text = top.desc;
                }
            }));
        }
        #endregion
    }
}
