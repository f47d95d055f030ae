/*
 * Hosts the main window, whose frame opens on the news page. Each menu button navigates the frame
 * to a new instance of a page, so pages are rebuilt rather than reused. Settings open as a modal
 * dialog owned by this window. The sign-in button passes the typed name and password to
 * Webapi.Login, which sets the user id later sent with forum posts, and the outcome is shown in a
 * label.
 */
using System.Windows;

namespace PrivaZo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            MainFrame.Navigate(new PageNews());
        }

        private void News_Click(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new PageNews());
        }

        private void Video_Click(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new PageVideo());
        }

        private void Addons_Click(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new PageAddons());
        }

        private void Screenshot_Click(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new PageScreenshot());
        }

        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            Setting setting = new Setting();
            setting.Owner = this;
            setting.ShowDialog();
        }

        /// <summary>
        /// 登录: 设置 Webapi.uid
        /// </summary>
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            if (Data.Webapi.Login(username.Text, pwd.Password))
            {
                loginmsg.Content = "已登录: " + username.Text;
            }
            else
            {
                loginmsg.Content = "用户名或密码错误";
            }
        }
    }
}
