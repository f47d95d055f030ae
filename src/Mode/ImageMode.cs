/*
 * A plain data holder for an image entry: its name, path, url and loaded bitmap.
 */
using System.Windows.Media.Imaging;

namespace PrivaZo.Mode
{
    public class ImageMode
    {
        public string imagename { get; set; }
        public string path { get; set; }
        public string url { get; set; }
        public BitmapImage image { get; set; }
    }
}
