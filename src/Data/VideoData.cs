/*
 * Fetches one page of hot videos from the server; a failed request gives an empty list.
 */
using System.Collections.Generic;
using PrivaZo.Mode;

namespace PrivaZo.Data
{
    public class VideoData
    {
        /// <summary>
        /// 热门视频, 按页
        /// </summary>
        public static List<VideoMode> GetHotVideo(int page)
        {
            return Webapi.GetList<VideoMode>("/Video/GetHotVideo/" + page);
        }
    }
}
