/*
 * Video page with a Frame that starts on HotVideo, a row of category labels and a local video
 * link. Clicking the local link sends the Frame to LocalVideo. Among the category labels, only the
 * one whose text is "热门" navigates, back to HotVideo, and the rest show a placeholder message.
 */
using PrivaZo.Video;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Input;
namespace PrivaZo
{
    /// <summary>
    /// PageVideo.xaml 的交互逻辑
    /// </summary>
    public partial class PageVideo : PageFunction<string>
    {
        public PageVideo()
        {
            InitializeComponent();            
            MainFrame.Navigate(new HotVideo());  
            MenuBind();
            localvideo.MouseLeftButtonDown += new MouseButtonEventHandler(localvideo_MouseLeftButtonDown);
        }

        void localvideo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainFrame.Navigate(new LocalVideo());  
        }
        void MenuBind() 
        {
           // Six labels are created, the last with empty text, and all share MenuClick.
           List<string> menu = new  List<string>(){"热门","PVP","PVE","家园","其他",""};
           foreach (string item in menu)
           {
               Label lb = new Label();
               lb.Content = item;
               lb.Height = 37;
               lb.Width = 160;
               lb.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
               lb.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
               lb.MouseLeftButtonDown += new MouseButtonEventHandler(MenuClick);
               hotmenu.Children.Add(lb);
           }
        }
        private void MenuClick(object sender, MouseButtonEventArgs e)
        {
            Label lbl = (Label)sender;
            // Matching is by label text, so renaming an entry in the list above changes which
            // label navigates.
            if ((lbl.Content as string) == "热门") 
            {
                 MainFrame.Navigate(new HotVideo());  
            }
            else
            {
                MessageBox.Show("内容准备中!");
            }
        }
    }
}
