using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using PrivaZo.Data;
using PrivaZo.Modes;
using Xunit;

namespace PrivaZo.Tests
{
    /// <summary>
    /// The web server stand-in on a free loopback port with a copy of its data, and Common.serverurl
    /// pointed at it; the working directory is a fresh folder, as the program's paths hang on it.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "privazo-" + Guid.NewGuid().ToString("N"));
        public readonly string Data;
        private readonly WebServer.Server server;

        public ServerFixture()
        {
            Data = Path.Combine(Dir, "data");
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(Data, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            int port = FreePort();
            server = new WebServer.Server(port, Data);
            server.Start();
            Common.serverurl = "http://localhost:" + port;
            // GetSetting, LogData and the down folder all resolve against the working directory.
            // Setting it here keeps the settings, the log and the installed addons inside Dir, so
            // they are deleted with it.
            Environment.CurrentDirectory = Dir;
            Directory.CreateDirectory("down");
        }

        public static int FreePort()
        {
            // Binding port 0 makes the system pick an unused loopback port. That port is read back
            // and then released for the caller to use.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            server.Stop();
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Dir, true);
        }
    }

    public class DataTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fx;

        public DataTests(ServerFixture fixture)
        {
            fx = fixture;
        }

        [Fact]
        public void NewsPagesAndHotVideos()
        {
            var page1 = NewsData.GetNews(1);
            var page2 = NewsData.GetNews(2);
            // Page 1 holds five rows and page 2 the remaining two, so news comes five rows per
            // page, counted from page 1.
            Assert.Equal(5, page1.Count);
            Assert.Equal(new[] { "新手指南", "视频分享大赛" }, page2.Select(x => x.title));
            Assert.Equal("新版本更新公告", page1[0].title);

            var videos = VideoData.GetHotVideo(1);
            Assert.Equal(2, videos.Count);
            Assert.Single(VideoData.GetHotVideo(2));
            using (WebClient web = new WebClient())
            {
                Assert.NotEmpty(web.DownloadData(videos[0].url));
                Assert.NotEmpty(web.DownloadData(videos[0].image));
            }
        }

        [Fact]
        public void AddonsMenuPutsAllAndInstalledBeforeServerTypes()
        {
            var types = AddonsData.GetAddonsType();
            Assert.Equal(new[] { -2, -1, 1, 2 }, types.Select(x => x.id));
            Assert.Equal(new[] { "全部", "已安装", "界面", "战斗" }, types.Select(x => x.TypeName));
        }

        [Fact]
        public void AddonInstallsThenUpdatesThenDeletes()
        {
            Assert.Equal(0, MiniMap().InstallState);

            Install(MiniMap());
            Assert.Equal(2, MiniMap().InstallState);

            // Changing a source file changes the zip the server builds next, and so its MD5. That
            // hash no longer matches the copy in down/, which turns the state to 1 although
            // nothing local changed.
            File.AppendAllText(Path.Combine(fx.Data, "addons", "MiniMap", "MiniMap.lua"), "-- 1.2\n");
            Assert.Equal(1, MiniMap().InstallState);

            // Reinstalling downloads the new zip over the old one in down/ and replaces the
            // folder. The state returns to 2, and the installed file now ends with the appended
            // line.
            Install(MiniMap());
            Assert.Equal(2, MiniMap().InstallState);
            string installed = Path.Combine(Common.GetSetting().AddonsPath, "MiniMap", "MiniMap.lua");
            Assert.EndsWith("-- 1.2\n", File.ReadAllText(installed));

            // After the delete, GetAddons finds no folder and reports 0, even though the zip is
            // still in down/.
            AddonsData.DeleteAddons(MiniMap().zipname.Replace(".zip", ""));
            Assert.Equal(0, MiniMap().InstallState);
            Assert.False(File.Exists(installed));
        }

        private static addonslist MiniMap()
        {
            return AddonsData.GetAddons().Single(x => x.zipname == "MiniMap.zip");
        }

        /// <summary>
        /// As PageAddons.InsertAddons: count the download, fetch the zip into down/, install it.
        /// </summary>
        private static void Install(addonslist addon)
        {
            string savepath = Path.Combine(Environment.CurrentDirectory, "down", addon.zipname);
            using (WebClient client = new WebClient())
            {
                client.DownloadString(Common.serverurl + "/Addons/UpdateCount/" + addon.AddonsID);
                client.DownloadFile(Common.serverurl + "/addonsdown/" + addon.zipname, savepath);
            }
            Assert.True(Common.InstallAddons(savepath, Common.GetSetting().AddonsPath));
        }

        [Fact]
        public void SignInSetsUidAndWrongPasswordClearsIt()
        {
            Assert.True(Webapi.Login("player", "654321"));
            Assert.Equal(2, Webapi.uid);
            // A failed sign-in resets uid to 0 instead of keeping the previous user's id.
            Assert.False(Webapi.Login("player", "123456"));
            Assert.Equal(0, Webapi.uid);
            Assert.False(Webapi.Login("nobody", "654321"));
            Assert.Equal(0, Webapi.uid);
        }

        [Fact]
        public void ForumPostIsKeptForTheSignedInUser()
        {
            Assert.True(Webapi.Login("test", "123456"));
            Assert.True(Webapi.Post("内容", "标题[media=mp4,500,375]v.mp4[/media]"));
            JToken post = JArray.Parse(File.ReadAllText(Path.Combine(fx.Data, "posts.json"))).Last;
            // The uid of 1 comes from the test account signed in just above, because Post sends
            // the static Webapi.uid.
            Assert.Equal(1, (int)post["uid"]);
            Assert.Equal("标题[media=mp4,500,375]v.mp4[/media]", (string)post["title"]);
            Assert.Equal("内容", (string)post["content"]);
        }

        [Fact]
        public void FailedRequestGivesEmptyListAndLogLine()
        {
            string url = Common.serverurl;
            Common.serverurl = "http://localhost:" + ServerFixture.FreePort();
            try
            {
                Assert.Empty(NewsData.GetNews(1));
                Assert.Equal(2, AddonsData.GetAddonsType().Count);
            }
            finally
            {
                Common.serverurl = url;
            }
            // Call writes the request path into its log line, which is what this assertion looks
            // for in log.txt under the fixture's folder.
            Assert.Contains("/News/GetNews/1", File.ReadAllText(Path.Combine(fx.Dir, "log.txt")));
        }
    }
}
