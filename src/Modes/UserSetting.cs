using System;
using System.Collections.Generic;

namespace PrivaZo.Modes
{
    /// <summary>
    /// Serializable, so renaming or removing a property changes the serialized shape that earlier
    /// saved settings map back to.
    /// </summary>
    [Serializable]
    public class UserSetting
    {
        /// <summary>
        /// 游戏路径  \game
        /// </summary>
        public string GamePath { get; set; }
        /// <summary>
        /// 插件路径  \game\addons
        /// </summary>
        public string AddonsPath { get; set; }
        /// <summary>
        /// 开机自动启动
        /// </summary>
        public bool IsAutoRun { get; set; }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        public bool IsCloseWindow { get; set; }
        /// <summary>
        /// 热键
        /// </summary>
        public List<string> ManuallyStartRecHotKey { get; set; }
        /// <summary>
        /// Hotkeys are kept as lists of strings. No format or count is enforced here.
        /// </summary>
        public List<string> AutoStartRecHotKey { get; set; }
        public List<string> AutoSaveRecHotKey { get; set; }
    }
}
