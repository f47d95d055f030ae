/*
 * A window that shows an addon's update notes, as passed in by its caller.
 */
using System.Windows;

namespace PrivaZo
{
    /// <summary>
    /// addonsinfo.xaml 的交互逻辑: 显示插件的更新记录
    /// </summary>
    public partial class addonsinfo : Window
    {
        public addonsinfo(string versionLog)
        {
            InitializeComponent();
            versionlog.Text = versionLog;
        }
    }
}
