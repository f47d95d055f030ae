/*
 * Holds values shared across the program: the server address read from App.config, the local video
 * folder, and the user settings kept in setting.json in the working directory. GetSetting reads
 * that file on every call; when the file is missing, it writes defaults with the game folder, and
 * its addons folder, under the working directory. InstallAddons unpacks a downloaded addon zip
 * into the addons folder and replaces any earlier copy. It reports failure as false plus a log
 * line instead of throwing.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json;
using PrivaZo.Data;
using PrivaZo.Modes;

namespace PrivaZo
{
    public static class Common
    {
        /// <summary>
        /// 网站地址, App.config 的 serverurl
        /// </summary>
        public static string serverurl = ConfigurationManager.AppSettings["serverurl"];

        /// <summary>
        /// 本地视频目录, 每个子目录里放 mp4
        /// </summary>
        public static string defaultVideo = Path.Combine(Environment.CurrentDirectory, "video");

        /// <summary>
        /// 读取用户设置, 没有时生成默认设置并保存
        /// </summary>
        public static UserSetting GetSetting()
        {
            string file = Path.Combine(Environment.CurrentDirectory, "setting.json");
            if (File.Exists(file))
            {
                return JsonConvert.DeserializeObject<UserSetting>(File.ReadAllText(file));
            }
            UserSetting setting = new UserSetting();
            setting.GamePath = Path.Combine(Environment.CurrentDirectory, "game");
            setting.AddonsPath = Path.Combine(setting.GamePath, "addons");
            File.WriteAllText(file, JsonConvert.SerializeObject(setting, Formatting.Indented));
            return setting;
        }

        /// <summary>
        /// 把下载的插件zip解压到插件目录下同名(去掉.zip)的文件夹, 替换旧文件
        /// </summary>
        public static bool InstallAddons(string zipPath, string addonsPath)
        {
            try
            {
                // The folder name is built the same way AddonsData.GetAddons builds it, so the
                // install-state check looks in the folder written here. For example,
                // down/MiniMap.zip goes to the folder MiniMap under the addons path.
                string dir = Path.Combine(addonsPath, Path.GetFileName(zipPath).Replace(".zip", ""));
                if (Directory.Exists(dir))
                {
                    // The old folder is removed first because ExtractToDirectory throws when a
                    // file it would write already exists. This also makes an update a full
                    // replacement, so files dropped from the new zip do not linger.
                    Directory.Delete(dir, true);
                }
                ZipFile.ExtractToDirectory(zipPath, dir);
                return true;
            }
            catch (Exception ex)
            {
                LogData.SaveLog("安装插件出错:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 用默认浏览器打开链接
        /// </summary>
        public static void RunLink(string url)
        {
            Process.Start(url);
        }
    }
}
