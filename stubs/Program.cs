// Stand-in for the game site's web server that the client reaches at Common.serverurl: news,
// banners, hot videos, addons and their zips, chunked video upload, sign-in and forum posts.
// It is not the real server: it answers from its own data folder and listens on loopback only.
// Start: mono WebServer.exe [port] [data folder]   (defaults: 8080 and data/ beside the exe)
using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebServer
{
    public class Server
    {
        private const int ChunkSize = 1024000;
        private readonly HttpListener listener = new HttpListener();
        private readonly string data;
        private readonly object fileLock = new object();

        public Server(int port, string dataDir)
        {
            data = dataDir;
            listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string[] p = req.Url.AbsolutePath.Trim('/').Split('/');
            string route = p[0].ToLower() + (p.Length > 1 ? "/" + p[1].ToLower() : "");
            string last = Uri.UnescapeDataString(p[p.Length - 1]);
            string file = Path.Combine(data, Uri.UnescapeDataString(req.Url.AbsolutePath.TrimStart('/')));
            try
            {
                switch (route)
                {
                    case "news/getnews": SendRows(ctx, Page(Rows("news.json"), last, 5)); break;
                    case "news/getnewsimage": SendRows(ctx, Rows("banners.json")); break;
                    case "video/gethotvideo": SendRows(ctx, Page(Rows("videos.json"), last, 2)); break;
                    case "addons/getaddonstype": SendRows(ctx, Rows("addontypes.json")); break;
                    case "addons/getaddons": SendRows(ctx, Addons()); break;
                    case "addons/updatecount": Send(ctx, "text/plain", Encoding.UTF8.GetBytes(UpdateCount(last))); break;
                    case "upfile": Send(ctx, "text/plain", Encoding.UTF8.GetBytes(SaveChunk(req))); break;
                    case "user/login": SendRows(ctx, Login(Form(req))); break;
                    case "forum/post": SendRows(ctx, AddPost(Form(req))); break;
                    default:
                        if (p[0] == "addonsdown")
                        {
                            Send(ctx, "application/zip", Zip(last.Replace(".zip", "")));
                        }
                        else if (p[0] == "files" && File.Exists(file))
                        {
                            Send(ctx, ContentType(file), File.ReadAllBytes(file));
                        }
                        else
                        {
                            ctx.Response.StatusCode = 404;
                            ctx.Response.Close();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(req.Url + ": " + ex.Message);
                ctx.Response.StatusCode = 500;
                ctx.Response.Close();
            }
        }

        private JArray Rows(string file)
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(data, file)));
        }

        private void Save(string file, JToken rows)
        {
            File.WriteAllText(Path.Combine(data, file), rows.ToString());
        }

        private static JArray Page(JArray rows, string page, int size)
        {
            return new JArray(rows.Skip((int.Parse(page) - 1) * size).Take(size));
        }

        /// <summary>
        /// The addon rows, each with the MD5 of the zip that /addonsdown sends for it now.
        /// </summary>
        private JArray Addons()
        {
            JArray rows = Rows("addons.json");
            foreach (JObject row in rows)
            {
                using (MD5 md5 = MD5.Create())
                {
                    byte[] hash = md5.ComputeHash(Zip(row["zipname"].ToString().Replace(".zip", "")));
                    row["md5"] = BitConverter.ToString(hash).Replace("-", "").ToLower();
                }
            }
            return rows;
        }

        private string UpdateCount(string id)
        {
            lock (fileLock)
            {
                JArray rows = Rows("addons.json");
                JToken row = rows.First(x => x["AddonsID"].ToString() == id);
                row["DownCount"] = (int)row["DownCount"] + 1;
                Save("addons.json", rows);
                return row["DownCount"].ToString();
            }
        }

        /// <summary>
        /// The zip of one addon folder under addons/, made afresh from its files.
        /// </summary>
        private byte[] Zip(string name)
        {
            string dir = Path.Combine(data, "addons", name);
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create))
                {
                    foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x))
                    {
                        zip.CreateEntryFromFile(file, file.Substring(dir.Length + 1).Replace('\\', '/'));
                    }
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Chunk number postion of 1024000 bytes, written in its place in files/video/{filename}.
        /// </summary>
        private string SaveChunk(HttpListenerRequest req)
        {
            string name = Path.GetFileName(req.QueryString["filename"]);
            long offset = long.Parse(req.QueryString["postion"]) * ChunkSize;
            MemoryStream body = new MemoryStream();
            req.InputStream.CopyTo(body);
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.Combine(data, "files", "video"));
                using (FileStream fs = new FileStream(Path.Combine(data, "files", "video", name), FileMode.OpenOrCreate))
                {
                    fs.Seek(offset, SeekOrigin.Begin);
                    body.WriteTo(fs);
                }
            }
            return "ok";
        }

        /// <summary>
        /// The user record (without its password) whose name and password match, else null.
        /// </summary>
        private JToken Login(NameValueCollection form)
        {
            JToken user = Rows("users.json").FirstOrDefault(x => (string)x["username"] == form["username"] && (string)x["pwd"] == form["pwd"]);
            return user == null ? (JToken)JValue.CreateNull() : new JObject { ["id"] = user["id"], ["username"] = user["username"] };
        }

        private JToken AddPost(NameValueCollection form)
        {
            lock (fileLock)
            {
                JArray posts = Rows("posts.json");
                JObject post = new JObject
                {
                    ["id"] = posts.Count + 1,
                    ["uid"] = int.Parse(form["uid"]),
                    ["title"] = form["title"],
                    ["content"] = form["content"],
                    ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                };
                posts.Add(post);
                Save("posts.json", posts);
                return post;
            }
        }

        private static NameValueCollection Form(HttpListenerRequest req)
        {
            using (StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// JSON with {server} in the data files turned into this server's own address.
        /// </summary>
        private static void SendRows(HttpListenerContext ctx, JToken rows)
        {
            string json = JsonConvert.SerializeObject(rows).Replace("{server}", "http://" + ctx.Request.Url.Authority);
            Send(ctx, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
        }

        private static void Send(HttpListenerContext ctx, string type, byte[] body)
        {
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        private static string ContentType(string name)
        {
            switch (Path.GetExtension(name).ToLower())
            {
                case ".png": return "image/png";
                case ".mp4": return "video/mp4";
                case ".html": return "text/html; charset=utf-8";
                default: return "application/octet-stream";
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string dataDir = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            new Server(port, dataDir).Start();
            Console.WriteLine("http://localhost:" + port + "/  data: " + Path.GetFullPath(dataDir));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
