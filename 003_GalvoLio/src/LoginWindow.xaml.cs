/*
 * Shows a WinForms web browser inside a WPF dialog through a BrowserOverlay placed over
 * browserHost, hands that browser to callers, and closes the window on either the Yes or the No
 * command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Windows.Forms;
using MoreFound.Settings;

namespace GalvoLio
{
	/// <summary>
	/// Interaction logic for LoginWindow.xaml
	/// </summary>
	public partial class LoginWindow : Window
	{
		private BrowserOverlay overlay;
		public LoginWindow()
		{
			this.InitializeComponent();

			// browserHost is a XAML-named element, so it is only set after InitializeComponent has
			// run.
			this.overlay = new BrowserOverlay(this.browserHost);
			this.Closed += new EventHandler(LoginWindow_Closed);

			this.CommandBindings.Add(new CommandBinding(DialogCommands.Yes, new ExecutedRoutedEventHandler(YesExecute)));
			this.CommandBindings.Add(new CommandBinding(DialogCommands.No, new ExecutedRoutedEventHandler(NoExecute)));
		}

		public LoginWindow(Window owner) : this()
		{
			this.Owner = owner;
		}

		
		public System.Windows.Forms.WebBrowser WebBrowser
		{
			get { return this.overlay.WebBrowser; }
		}


		private void LoginWindow_Closed(object sender, EventArgs e)
		{
			// This ties the overlay's lifetime to this window.
			this.overlay.Close();
		}

		private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove requires the left button to be down, which this handler's event guarantees.
			this.DragMove();
		}

		private void YesExecute(object sender, ExecutedRoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Yes and No both just close, so the window itself does not record which one was chosen.
		/// </summary>
		private void NoExecute(object sender, ExecutedRoutedEventArgs e)
		{
			this.Close();
		}
	}
}
