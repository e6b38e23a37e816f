using System.Collections;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using OpenWeb;
using Xunit;

namespace Tests.OpenWeb
{
	public class InstallerTests
	{
		const string Net35Key = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5";

		static string InstallAndWatchDialog()
		{
			string seen = null;
			Thread watcher = new Thread(() =>
			{
				for (int i = 0; i < 600 && seen == null; i++)
				{
					Thread.Sleep(100);
					foreach (Form form in Application.OpenForms)
					{
						seen = form.Text + "|" + string.Join("|", form.Controls.OfType<Control>().Select(c => c.Text));
						form.BeginInvoke(new MethodInvoker(() => { form.DialogResult = DialogResult.Cancel; form.Close(); }));
						break;
					}
				}
			}) { IsBackground = true };
			watcher.Start();
			// As Mono's InstallUtil does: OnBeforeInstall, Install and OnAfterInstall in turn.
			Installer installer = new Installer1();
			Hashtable state = new Hashtable();
			Call(installer, "OnBeforeInstall", state);
			installer.Install(state);
			Call(installer, "OnAfterInstall", state);
			return seen;
		}

		static void Call(Installer installer, string method, IDictionary state)
		{
			typeof(Installer).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { state });
		}

		[Fact]
		public void AsksForNet35OnlyWhenItsKeyIsMissing()
		{
			Registry.LocalMachine.DeleteSubKeyTree(Net35Key, false);
			string dialog = InstallAndWatchDialog();
			Assert.Equal("提示信息|OK|Cancel", dialog);

			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Net35Key))
			{
				key.SetValue("Install", 1);
			}
			try
			{
				Assert.Null(InstallAndWatchDialog());
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(Net35Key, false);
			}
		}
	}
}
