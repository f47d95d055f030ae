/*
 * Page that shows screenshots from a folder under the user's Personal folder, newest first,
 * grouped under one date header per day. A worker thread lists the files and posts one UI action
 * per file through the Dispatcher, pausing between posts so the thumbnails appear gradually.
 * Clicking a thumbnail opens it in a Maximage dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Navigation;
using System.IO;
using PrivaZo.Data;
using PrivaZo.Modes;
using System.Threading;
namespace PrivaZo
{
    /// <summary>
    /// PageScreenshot.xaml 的交互逻辑
    /// </summary>
    public partial class PageScreenshot : PageFunction<string>
    {
        public PageScreenshot()
        {
            InitializeComponent();  
            LoadImageList();
          
        }
        /// <summary>
        /// 加载游戏截图
        /// </summary>
        public void LoadImageList() 
        {
            // If this folder does not exist, the list is only cleared and stays empty.
            string ScreenPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"NCSOFT\WildStar\Screenshots");
            imagelist.Children.Clear();
            if (Directory.Exists(ScreenPath))
            {
                Thread th = new Thread(() => 
                {
                    // Sorting by creation time, newest first, keeps files of the same day
                    // together, so each day's header is created once per run of that day.
                    FileInfo[] filist = new DirectoryInfo(ScreenPath).GetFiles().OrderByDescending(x => x.CreationTime).ToArray();
                    // The posted actions capture day and li and are the only code that changes
                    // them. BeginInvoke runs the actions in posting order on the UI thread, so
                    // each picture lands in the panel opened for the latest day seen.
                    int day = -1;
                    List<WrapPanel> li = new List<WrapPanel>();
                    foreach (FileInfo item in filist)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            BitmapImage bmp;
                            try
                            {// 不是图片的文件跳过
                                bmp = new BitmapImage(new Uri(item.FullName));
                            }
                            catch (Exception)
                            {
                                return;
                            }
                            // A new header and WrapPanel start whenever the day of the month
                            // differs from the previous picture's; files from the 5th, the 5th and
                            // then the 4th give two groups.
                            if (day != item.CreationTime.Day)
                            {
                                day = item.CreationTime.Day;
                                Image image1 = new Image();
                                image1.Style = this.FindResource("screenimg") as Style;
                                Label lb = new Label();
                                lb.Content = item.CreationTime.ToString("yyyy-MM-dd");
                                lb.Width = 933;
                                imagelist.Children.Add(image1);
                                imagelist.Children.Add(lb);
                                WrapPanel wp = new WrapPanel();
                                wp.Width = 964;
                                wp.Margin = new Thickness(20, 0, 0, 0);
                                imagelist.Children.Add(wp);
                                li.Add(wp);
                            }

                            Border brd = new Border();
                            brd.Height = 110;
                            brd.Width = 180;
                            brd.Margin = new Thickness(5);
                            Image imgage = new Image();
                            imgage.Margin = new Thickness(0, 0, 0, 0);
                            imgage.Tag = item.FullName;
                            imgage.Source = bmp;
                            brd.Child = imgage;
                            // Adds the thumbnail to the most recent day's panel; the path in Tag
                            // is what the click handler opens.
                            li.Last().Children.Add(brd);
                            imgage.MouseLeftButtonDown += new MouseButtonEventHandler(i_MouseLeftButtonDown);

                        }));
                        // Pauses 100 ms after each file, so 50 files take about five seconds to
                        // fill the list.
                        Thread.Sleep(100);
                    }
                });
                th.Start();
            }
        }
        private void i_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Maximage mg = new Maximage((sender as Image).Tag.ToString());
            mg.ShowDialog();
        }
    }
}
