/*
 * Passes a null writer to the base logger and builds its own writer on demand. The writer is
 * opened in append mode on first use. It is opened again when the month or year changes or after
 * the writer has been cleared. Log file names use the opening date.
 */
using System;
using System.IO;

namespace GalvoLio.SubTitle
{
    public class MyLogger : Logger
    {
        #region 构造器，必须包含路径和文件名称
        public MyLogger(string path, string filename):base(null)
        {
            this.path = path;
            this.filename = filename;
        }
        #endregion

        #region 重写基类的方法
        protected override StreamWriter StreamWriter
        {
            get
            {
                // dt starts at MinValue, so the first access always opens a file.
                if (dt.Year != DateTime.Now.Year || dt.Month != DateTime.Now.Month || stream == null)
                {
                    if (stream != null)
                    {
                        stream.Close();
                    }

                    // The file name joins path and filename directly, so path must end with a
                    // separator. The "yyyy-M-d" date is not zero-padded, and one file holds the
                    // whole month.
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    
                    //新建Log文件
                    stream = new StreamWriter(path + filename + DateTime.Now.ToString("yyyy-M-d") + ".log", true);
                    // dt records when the file was opened; the month check above compares against
                    // it.
                    dt = DateTime.Now;
                }

                return stream;
            }
        }

        protected override void OnStreamClose()
        {
            base.OnStreamClose();
            // Clearing this field makes the next write open a new file, so logging resumes after a
            // failed write.
            stream = null;
        }
        #endregion

        #region 变量定义
        /// <summary>
        /// Separate from the base class's private field, which stays null.
        /// </summary>
        StreamWriter stream;
        string path;
        string filename;
        DateTime dt = DateTime.MinValue;
        #endregion
    }
}
