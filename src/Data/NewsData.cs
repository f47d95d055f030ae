/*
 * Fetches news pages and banner images from the server through Webapi.GetList, so a failed request
 * gives an empty list rather than an exception.
 */
using System.Collections.Generic;
using PrivaZo.Mode;

namespace PrivaZo.Data
{
    public class NewsData
    {
        /// <summary>
        /// 新闻列表, 按页
        /// </summary>
        public static List<NewsMode> GetNews(int page)
        {
            return Webapi.GetList<NewsMode>("/News/GetNews/" + page);
        }

        /// <summary>
        /// 滚动图片
        /// </summary>
        public static List<ImageMode> GetNewsImage()
        {
            return Webapi.GetList<ImageMode>("/News/GetNewsImage");
        }
    }
}
