/*
 * One addon as the server lists it, read from JSON. AddonsData.GetAddons overwrites InstallState
 * from the local disk after the list is read.
 */
using System;

namespace PrivaZo.Modes
{
    [Serializable]
    public class addonslist
    {
        public int AddonsID { get; set; }
        public int TypeID { get; set; }
        public string AddonsName { get; set; }
        public string AddonsDesc { get; set; }
        /// <summary>
        /// 更新记录
        /// </summary>
        public string VersionLog { get; set; }
        public string zipname { get; set; }
        /// <summary>
        /// 服务器上插件zip的MD5
        /// </summary>
        public string md5 { get; set; }
        /// <summary>
        /// 本机安装状态: 0 未安装, 1 已安装有更新, 2 已安装
        /// </summary>
        public int InstallState { get; set; }
    }
}
