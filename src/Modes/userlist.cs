/*
 * Serializable record carrying an integer id, three strings and a boolean flag, with no behavior
 * of its own.
 */
using System;

namespace PrivaZo.Modes
{
    [Serializable]
    public class userlist
    {
        public int id { get; set; }
        public string username { get; set; }
        public string pwd { get; set; }
        public string addonslist { get; set; }
        public bool IsSave { get; set; }
    }
}
