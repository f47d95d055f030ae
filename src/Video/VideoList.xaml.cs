/*
 * A navigable page returning a string; its constructor only loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using Jurassic;
using Newtonsoft.Json;

namespace PrivaZo.Video
{
    /// <summary>
    /// VideoList.xaml 的交互逻辑
    /// </summary>
    public partial class VideoList : PageFunction<string>
    {
        public VideoList()
        {
            InitializeComponent();
        }
    }
}
