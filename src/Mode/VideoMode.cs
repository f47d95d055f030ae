/*
 * A plain data holder for a video entry; time, id and userid are integers and the rest are
 * strings.
 */
namespace PrivaZo.Mode
{
    public class VideoMode
    {
        public string videoname { get; set; }

        public string image { get; set; }

        public int time { get; set; }

        public int id { get; set; }

        public int userid { get; set; }

        public string url { get; set; }
    }
}
