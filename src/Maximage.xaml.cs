/*
 * Shows one picture in its own window: the constructor loads the bitmap from the given path, which
 * must be an absolute URI, adds it to the img panel and activates the window.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace PrivaZo
{
    /// <summary>
    /// maximage.xaml 的交互逻辑
    /// </summary>
    public partial class Maximage : Window
    {
        public Maximage(string path)
        {
            InitializeComponent();
            Image image = new Image();
            image.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            image.Source = new BitmapImage(new Uri(path));
            img.Children.Add(image);
            this.Activate();
        }
    }
}
