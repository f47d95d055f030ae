/*
 * Creates the down folder for addon zips and the local video folder at startup, both under the
 * working directory.
 */
using System.IO;
using System.Windows;

namespace PrivaZo
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 插件下载目录和本地视频目录
            Directory.CreateDirectory("down");
            Directory.CreateDirectory(Common.defaultVideo);
        }
    }
}
