/*
 * A plain data holder for a news item: its title, time, link and description.
 */
namespace PrivaZo.Mode
{
    public class NewsMode
    {
        public string title { get; set; }

        public string time { get; set; }

        public string link { get; set; }

        public string desc { get; set; }
    }
}
