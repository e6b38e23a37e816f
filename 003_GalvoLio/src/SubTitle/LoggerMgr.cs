/*
 * Keeps one process-wide list of Logger objects and passes each message to all of them. Instance
 * creates the single LoggerMgr on first access. AddLogger and RemoveLogger edit the list,
 * WriteLine forwards text to each registered logger in insertion order, and Close shuts them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreFoundClass.Data;

namespace GalvoLio.SubTitle
{
    /// <summary>
    /// 日志管理
    /// </summary>
    public class LoggerMgr
    {
        private static LoggerMgr instance;

        private LoggerMgr()
        {
            loglist = new System.Collections.ArrayList();
        }

        /// <summary>
        /// 单例对象
        /// </summary>
        public static LoggerMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LoggerMgr();
                }
                return instance;
            }
        }

        /// <summary>
        /// Stores untyped entries; WriteLine and Close cast each one back with as Logger.
        /// </summary>
        private System.Collections.ArrayList loglist;

        /// <summary>
        /// 增加日志记录器
        /// </summary>
        /// <param name="log">日志记录器</param>
        public void AddLogger(Logger log)
        {
            loglist.Add(log);
        }

        /// <summary>
        /// 删除日志记录器
        /// </summary>
        /// <param name="log">日志记录器</param>
        public void RemoveLogger(Logger log)
        {
            // AddLogger does not reject duplicates, and Remove drops only the first match. A
            // logger added twice gets every line twice and needs two removals.
            if (loglist.Contains(log))
            {
                loglist.Remove(log);
            }
        }

        /// <summary>
        /// 写日志，参数为字符串
        /// </summary>
        /// <param name="info">字符串</param>
        public void WriteLine(string info)
        {
            //遍历动态数组，记录每一个日志记录器的日志
            for (int i = 0; i < loglist.Count; i++)
            {
                (loglist[i] as Logger).WriteLine(info);
            }
        }

        /// <summary>
        /// 程序关闭时，关闭所有日志记录器
        /// </summary>
        public void Close()
        {
            for (int i = 0; i < loglist.Count; i++)
            {
                (loglist[i] as Logger).Close();
            }
            // Close empties the list, so later WriteLine calls reach no logger until loggers are
            // added again.
            loglist.Clear();
        }
    }
}
