/*
 * Talks to the web server at Common.serverurl and holds the signed-in user's id. Every request
 * goes through Call, which sends a GET, or a form POST when a form is given. Call reads the UTF-8
 * reply as JSON, and on any exception it logs the path and returns the type's default value. Post
 * sends whatever uid currently holds, so Login must succeed first for a post to carry a real user;
 * otherwise it carries 0.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using PrivaZo.Modes;

namespace PrivaZo.Data
{
    public class Webapi
    {
        /// <summary>
        /// 登录用户的id, 0 为未登录
        /// </summary>
        public static int uid;

        /// <summary>
        /// 登录, 成功时设置 uid
        /// </summary>
        public static bool Login(string username, string pwd)
        {
            NameValueCollection form = new NameValueCollection();
            form["username"] = username;
            form["pwd"] = pwd;
            userlist user = Call<userlist>("/User/Login", form);
            // A null reply, whether from a failed request or a server answer of null, counts as a
            // failed sign-in. It also clears any earlier uid.
            uid = user == null ? 0 : user.id;
            return uid != 0;
        }

        /// <summary>
        /// 以登录用户发表论坛新帖
        /// </summary>
        public static bool Post(string content, string title)
        {
            NameValueCollection form = new NameValueCollection();
            form["uid"] = uid.ToString();
            form["title"] = title;
            form["content"] = content;
            // Any non-null JSON reply counts as success; the reply's content is not checked.
            return Call<object>("/Forum/Post", form) != null;
        }

        /// <summary>
        /// 取服务器上的列表, 出错时记日志并返回空列表
        /// </summary>
        public static List<T> GetList<T>(string path)
        {
            return Call<List<T>>(path, null) ?? new List<T>();
        }

        /// <summary>
        /// 请求 serverurl + path (form 不为空时 POST), 读取返回的JSON; 出错时记日志并返回默认值
        /// </summary>
        private static T Call<T>(string path, NameValueCollection form)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    string json = form == null
                        ? client.DownloadString(Common.serverurl + path)
                        : Encoding.UTF8.GetString(client.UploadValues(Common.serverurl + path, form));
                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
            catch (Exception ex)
            {
                LogData.SaveLog("请求出错:" + path + " " + ex.Message);
                return default(T);
            }
        }
    }
}
