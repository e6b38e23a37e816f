namespace OpenWeb
{
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Windows.Forms;

    [RunInstaller(true)]
    public class Installer1 : Installer
    {
        private IContainer components = null;

        public Installer1()
        {
            this.InitializeComponent();
            base.AfterInstall += new InstallEventHandler(this.Installer1_AfterInstall);
        }

        private void Installer1_AfterInstall(object sender, InstallEventArgs e)
        {
            // Report failures are swallowed so they never fail the install.
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadData("http://customersetting.cubevendor.example/customer/install.aspx?version=1.08&packet=simple");
                }
            }
            catch
            {
            }
            // Only major version 5, the XP/Server 2003 family, gets the bundled font.
            if (Environment.OSVersion.Version.Major == 5)
            {
                try
                {
                    string path = Assembly.GetExecutingAssembly().Location;
                    // Keeps the trailing backslash so the file name appends directly.
                    path = path.Substring(0, path.LastIndexOf('\\') + 1);
                    RegistryKey shellFolders = this.OpenRegistryPath(Registry.CurrentUser, @"\software\microsoft\windows\currentversion\explorer\shell folders");
                    string fontsFolder = shellFolders.GetValue("Fonts").ToString();
                    // With overwrite false, an existing font makes Copy throw, so it is left
                    // untouched.
                    File.Copy(path + "msyh.ttf", fontsFolder + @"\msyh.ttf", false);
                }
                catch
                {
                }
            }
            bool net35Installed = false;
            using (RegistryKey net35Key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5", false))
            {
                // A missing key or missing "Install" value both count as not installed.
                net35Installed = (net35Key != null) && (((int) net35Key.GetValue("Install", 0)) != 0);
            }
            if (!net35Installed && (MessageBox.Show("网络魔方已经成功安装到您的电脑\r\n\r\n我们检测到您的系统未安装微软最新.NET组件\r\n\r\n为确保软件的运行，请您先行下载安装 Framework3.5 SP1\r\n\r\n是否立即安装？？", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK))
            {
                System.Diagnostics.Process.Start("http://cubevendor.blog.example/161371469.html");
            }
        }

        private RegistryKey OpenRegistryPath(RegistryKey root, string subKeyPath)
        {
            // Drops the leading separator and appends a trailing one, so each pass opens one
            // segment: "\a\b" becomes "a\b\", opening "a" then "b". If a segment is missing, root
            // becomes null and the next pass throws; the caller's catch absorbs this.
            for (subKeyPath = subKeyPath.Remove(0, 1) + @"\"; subKeyPath.IndexOf(@"\") != -1; subKeyPath = subKeyPath.Remove(0, subKeyPath.IndexOf(@"\") + 1))
            {
                root = root.OpenSubKey(subKeyPath.Substring(0, subKeyPath.IndexOf(@"\")));
            }
            return root;
        }

        public override void Install(IDictionary savedState)
        {
            base.Install(savedState);
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }
    }
}
