/*
 * Builds the addon lists the client shows from server data combined with the local disk.
 * GetAddonsType puts two fixed menu entries ahead of the server's types. GetAddons sets each
 * addon's InstallState from the addons folder named in the user settings, comparing the MD5 of the
 * zip kept in down/ with the hash the server reports. DeleteAddons removes an installed folder by
 * name. Because Webapi.GetList returns an empty list on failure, a failed request yields just the
 * two fixed entries or no addons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using PrivaZo.Modes;

namespace PrivaZo.Data
{
    public class AddonsData
    {
        /// <summary>
        /// 插件类型菜单: 全部(-2), 已安装(-1), 然后是服务器上的类型
        /// </summary>
        public static List<AddonsTypeMode> GetAddonsType()
        {
            List<AddonsTypeMode> list = new List<AddonsTypeMode>();
            list.Add(new AddonsTypeMode { id = -2, TypeName = "全部" });
            list.Add(new AddonsTypeMode { id = -1, TypeName = "已安装" });
            list.AddRange(Webapi.GetList<AddonsTypeMode>("/Addons/GetAddonsType"));
            return list;
        }

        /// <summary>
        /// 插件列表, InstallState 按本机: 插件目录下没有 0, 与 down 里的zip相同 2, 服务器的zip更新了 1
        /// </summary>
        public static List<addonslist> GetAddons()
        {
            string addonsPath = Common.GetSetting().AddonsPath;
            List<addonslist> list = Webapi.GetList<addonslist>("/Addons/GetAddons");
            foreach (addonslist item in list)
            {
                string zip = Path.Combine(Environment.CurrentDirectory, "down", item.zipname);
                if (!Directory.Exists(Path.Combine(addonsPath, item.zipname.Replace(".zip", ""))))
                {
                    item.InstallState = 0;
                }
                else
                {
                    // An installed addon whose zip is still in down/ with an equal hash gets 2. A
                    // missing zip or a different hash gets 1, so a newer zip on the server shows
                    // as an update.
                    item.InstallState = File.Exists(zip) && GetMd5(zip) == item.md5 ? 2 : 1;
                }
            }
            return list;
        }

        /// <summary>
        /// 删除插件目录
        /// </summary>
        public static void DeleteAddons(string name)
        {
            string dir = Path.Combine(Common.GetSetting().AddonsPath, name);
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        private static string GetMd5(string file)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = File.OpenRead(file))
            {
                // The hash becomes lower-case hex with no dashes, so bytes 0A 1B give "0a1b".
                // item.md5 must use the same form for the equality to hold.
                return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "").ToLower();
            }
        }
    }
}
