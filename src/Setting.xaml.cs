using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Input;

namespace PrivaZo
{
    /// <summary>
    /// Setting.xaml 的交互逻辑
    /// </summary>
    public partial class Setting : Window
    {
        public Setting()
        {
            InitializeComponent();
            // Reads the version from a file named PrivaZo.exe resolved against the working
            // directory, not the running assembly.
            Ver.Content = "当前版本 " + FileVersionInfo.GetVersionInfo("PrivaZo.exe").FileVersion;

        }

        /// <summary>
        /// The "X" label acts as the close button.
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
