/*
 * Lists local MP4 files and lets the user play, delete or upload each one. BindLocalVideo scans
 * each subfolder of Common.defaultVideo, one level deep, and adds a row of labels for each file.
 * The action labels carry the file's full path in Tag. The play, delete and upload handlers read
 * that path to open VideoPlayer, delete the file or open the Upload window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.IO;

namespace PrivaZo.Video
{
    /// <summary>
    /// LocalVideo.xaml 的交互逻辑
    /// </summary>
    public partial class LocalVideo : PageFunction<string>
    {
        public LocalVideo()
        {
            InitializeComponent();
            BindLocalVideo();
        }

        public void BindLocalVideo()
        {
            // Only the subfolders are scanned: files lying directly in the folder and deeper
            // levels are not listed.
            var dics = Directory.GetDirectories(Common.defaultVideo);
            foreach (var item in dics)
            {
                var files = Directory.GetFiles(item);
                foreach (var item1 in files)
                {
                    // EndsWith here is case-sensitive, so A.MP4 is left out.
                    FileInfo fi = new FileInfo(item1);
                    // Only names that end in ".mp4" are taken, so a.mp4.bak is not.
                    if(fi.Name.EndsWith(".mp4"))
                    {
                        var wrap = new WrapPanel();
                        wrap.Width = 1000;
                        wrap.Height = 54;
                        wrap.Margin=new Thickness(0,1,0,0);
                        var label1 = new Label();
                        label1.Width = 200;
                        label1.Content = fi.Name;
                        var label2 = new Label();
                        label2.Width = 120;
                        label2.Content = fi.LastWriteTime.ToString();
                        var label3 = new Label();
                        label3.Width = 120;
                        // Converts bytes to megabytes with two decimals: 1,572,864 bytes shows as
                        // 1.5MB and 5,000,000 as 4.77MB.
                        label3.Content = Math.Round(fi.Length / 1024d / 1024, 2) + "MB";
                        var label4 = new Label();
                        label4.Width = 120;
                        label4.Content = "mp4";
                        var label5 = new Label();
                        label5.Width = 80;
                        label5.Content = "上传分享";
                        label5.Tag = item1;
                        label5.MouseLeftButtonDown += new MouseButtonEventHandler(lup_MouseLeftButtonDown);
                        var label6 = new Label();
                        label6.Width = 80;
                        label6.MouseLeftButtonDown += new MouseButtonEventHandler(lshare_MouseLeftButtonDown);
                        var label7 = new Label();
                        label7.Width = 80;
                        label7.Content = "删除";
                        label7.Tag = item1;
                        label7.MouseLeftButtonDown += new MouseButtonEventHandler(ldelete_MouseLeftButtonDown);
                        var label8 = new Label();
                        label8.Width = 80;
                        label8.Tag = item1;
                        label8.Content = "播放";
                        label8.MouseLeftButtonDown += new MouseButtonEventHandler(lstart_MouseLeftButtonDown);
                        wrap.Children.Add(label1);
                        wrap.Children.Add(label2);
                        wrap.Children.Add(label3);
                        wrap.Children.Add(label4);
                        wrap.Children.Add(label5);
                        wrap.Children.Add(label6);
                        wrap.Children.Add(label7);
                        wrap.Children.Add(label8);
                        Locallist.Children.Add(wrap);
                    }
                }
            }
        }
        private void lstart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var label = (Label)sender;
            // Opens as a modal dialog, so this page waits until the player closes.
            VideoPlayer v = new VideoPlayer(label.Tag.ToString());
            v.ShowInTaskbar = false;
            v.ShowDialog();
        }

        private void ldelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var label = (Label)sender;
            // The row is removed only after the delete succeeds, so a throwing delete leaves it in
            // place; the row is the label's WrapPanel parent.
            File.Delete(label.Tag.ToString());
            Locallist.Children.Remove((UIElement)label.Parent);
        }

        private void lshare_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void lup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A uid of 0 is taken as not logged in, so no upload window opens.
            if (Data.Webapi.uid == 0)
            {
                MessageBox.Show("请登录！");
                return;
            }
            var label = (Label)sender;
            Upload upload = new Upload(label.Tag.ToString());

            // Modal, so this page waits until the upload window closes.
            upload.ShowDialog();

        }
    }
}
