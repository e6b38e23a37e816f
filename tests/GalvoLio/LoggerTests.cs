using System;
using System.IO;
using System.Linq;
using GalvoLio.SubTitle;
using Xunit;

namespace Tests.GalvoLioTests
{
    /// <summary>
    /// The subtitle log (LoggerMgr, Logger, MyLogger). The other subtitle classes cannot run under
    /// Mono: SubTitleConfig holds System.Windows.Media.Color (PresentationCore), UIControler holds
    /// the WPF windows, and Mono's DependencyObject refuses the null link DMessageList writes.
    /// </summary>
    public class LoggerTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "galvolio" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            LoggerMgr.Instance.Close();
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        string Dir(string name)
        {
            return Path.Combine(root, name) + Path.DirectorySeparatorChar;
        }

        static string Read(string dir)
        {
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
            return string.Concat(files.Select(f => File.ReadAllText(f)));
        }

        class OpenLogger : Logger
        {
            public OpenLogger(StreamWriter sw) : base(sw) { }
            public StreamWriter Writer { get { return StreamWriter; } }
        }

        [Fact]
        public void MyLoggerWritesDatedFileInNewFolderAndReopensAfterClose()
        {
            string dir = Dir("a");
            MyLogger logger = new MyLogger(dir, "SubTitle");
            logger.WriteLine("first");
            string file = dir + "SubTitle" + DateTime.Now.ToString("yyyy-M-d") + ".log";
            Assert.True(File.Exists(file));
            logger.Close();
            logger.WriteLine("second");
            logger.Close();
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" first", lines[0]);
            Assert.EndsWith(" second", lines[1]);
        }

        [Fact]
        public void LoggerMgrWritesToEachLoggerUntilRemovedOrClosed()
        {
            MyLogger one = new MyLogger(Dir("one"), "log"), two = new MyLogger(Dir("two"), "log");
            LoggerMgr.Instance.AddLogger(one);
            LoggerMgr.Instance.AddLogger(two);
            LoggerMgr.Instance.WriteLine("both");
            LoggerMgr.Instance.RemoveLogger(two);
            LoggerMgr.Instance.WriteLine("only one");
            LoggerMgr.Instance.Close();
            LoggerMgr.Instance.WriteLine("none");
            Assert.Contains("both", Read(Dir("one")));
            Assert.Contains("only one", Read(Dir("one")));
            Assert.DoesNotContain("none", Read(Dir("one")));
            Assert.Contains("both", Read(Dir("two")));
            Assert.DoesNotContain("only one", Read(Dir("two")));
            two.Close();
        }

        [Fact]
        public void FailedWriteClosesLoggerWithoutThrowing()
        {
            MemoryStream stream = new MemoryStream();
            OpenLogger logger = new OpenLogger(new StreamWriter(stream));
            stream.Dispose();
            logger.WriteLine("lost");
            Assert.Null(logger.Writer);
            logger.WriteLine("skipped");
        }
    }
}
