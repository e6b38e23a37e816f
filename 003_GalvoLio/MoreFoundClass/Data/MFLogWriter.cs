using System;
using System.IO;
using System.Text;

namespace MoreFoundClass.Data
{
    /// <summary>Appends time-stamped lines to log.txt in the user's data folder.</summary>
    public class MFLogWriter
    {
        static readonly Lazy<MFLogWriter> instance = new Lazy<MFLogWriter>(() => new MFLogWriter());
        readonly StreamWriter writer;

        MFLogWriter()
        {
            FileName = PathAndFileName.GetUserPathFile("log.txt");
            writer = new StreamWriter(new FileStream(FileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), Encoding.UTF8) { AutoFlush = true };
        }

        public static MFLogWriter Instance { get { return instance.Value; } }

        public string FileName { get; private set; }

        public void WriteLog(string message)
        {
            lock (writer)
                writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message);
        }

        public void WriteLog(Exception e)
        {
            WriteLog(e.ToString());
        }

        public void Flush()
        {
            lock (writer)
                writer.Flush();
        }
    }
}
