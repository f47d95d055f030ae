/*
 * One addon type menu entry; the negative ids are the client's own entries.
 */
using System;

namespace PrivaZo.Modes
{
    [Serializable]
    public class AddonsTypeMode
    {
        public int id { get; set; }
        public string TypeName { get; set; }
    }
}
