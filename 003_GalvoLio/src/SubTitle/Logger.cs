/*
 * Writes timestamped lines to a StreamWriter and flushes after each one. Every access to the
 * writer goes through a virtual property, so subclasses can supply or replace it. A write error
 * closes the writer, and OnStreamClose then clears it.
 */
using System;
using System.IO;

namespace GalvoLio.SubTitle
{
    public class Logger
    {
        #region 构造器
        public Logger(StreamWriter sw)
        {
            stream = sw;
        }
        #endregion

        #region 公用方法
        protected virtual StreamWriter StreamWriter
        {
            get
            {
                return stream;
            }
        }

        public void WriteLine(string info)
        {
            try
            {
                // A null writer makes WriteLine do nothing.
                if (StreamWriter != null)
                {
                    // DateTime.Now is turned into text with the current culture's format.
                    StreamWriter.WriteLine(DateTime.Now + " " + info);
                    StreamWriter.Flush();
                }
            }
            catch (Exception)
            {
                // After a failed write the writer is closed and cleared, so later calls are
                // skipped unless a subclass supplies a new writer.
                Close();
            }
        }

        public void Close()
        {
            try
            {
                if (StreamWriter != null)
                {
                    StreamWriter.Close();
                }
                // This runs even when there is no writer, but it is skipped if Close throws.
                OnStreamClose();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 私有方法
        protected virtual void OnStreamClose()
        {
            stream = null;
        }
        #endregion

        #region 变量定义
        StreamWriter stream;
        #endregion
    }
}
