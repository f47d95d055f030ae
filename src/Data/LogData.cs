/*
 * Appends time-stamped lines to log.txt in the working directory. The shared lock keeps lines
 * written from several threads of this process from interleaving.
 */
using System;
using System.IO;

namespace PrivaZo.Data
{
    public class LogData
    {
        private static readonly object fileLock = new object();

        /// <summary>
        /// 写日志: 在 log.txt 末尾加一行带时间的记录
        /// </summary>
        public static void SaveLog(string text)
        {
            lock (fileLock)
            {
                File.AppendAllText(Path.Combine(Environment.CurrentDirectory, "log.txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
            }
        }
    }
}
