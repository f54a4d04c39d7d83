using System;
using Gtk;

namespace LiveBB {

	public class AboutDialog : Gtk.Dialog {
		
		private Gtk.EventBox clickableLabel;
	
		public AboutDialog() {
		
			this.SetPosition(WindowPosition.CenterAlways);
			this.Title = "About";
			this.SetIconFromFile(BaseConfig.ImagePath+"icon.png");
			
            Gtk.Label headline = new Gtk.Label();
			headline.Justify = Gtk.Justification.Center;
			headline.Text = "<span weight=\"bold\" size=\"large\">LiveBB</span>";
			headline.UseMarkup = true;

			Gtk.Label labelDescription = new Gtk.Label();
			labelDescription.Justify = Gtk.Justification.Center;
			labelDescription.Text    =  "Desktop-Tool for Bulletin Boards" + Environment.NewLine;
			
			Gtk.Label labelCopyright = new Gtk.Label();
			labelCopyright.Text = "Copyright (C) 2007";

			Gtk.Label labelLink = new Gtk.Label();
			labelLink.Text      = "<span color=\"blue\" ><u>http://bulletin-desktop.example</u></span>";
			labelLink.UseMarkup = true;

			this.clickableLabel = new Gtk.EventBox();
			this.clickableLabel.Add(labelLink);
			// With no visible window the box draws nothing of its own, so the label looks bare but
			// still receives the events wired below.
			this.clickableLabel.VisibleWindow = false;
			this.clickableLabel.ButtonPressEvent += new ButtonPressEventHandler(this.OnLinkClick);
			this.clickableLabel.EnterNotifyEvent += new EnterNotifyEventHandler(this.OnLinkEnter);
			this.clickableLabel.LeaveNotifyEvent += new LeaveNotifyEventHandler(this.OnLinkLeave);

			Gtk.HBox hbox_copyright = new Gtk.HBox(false,0);
			hbox_copyright.PackStart(labelCopyright,false,false,0);
			hbox_copyright.PackStart(this.clickableLabel,false,false,4);
			
			this.VBox.Add(headline);
			this.VBox.Add(labelDescription);
			this.VBox.Add(hbox_copyright);
			// Showing from the constructor is why the main window's menu only needs to construct
			// the dialog.
			this.ShowAll();
		}

		private void OnLinkClick(object o, ButtonPressEventArgs args) {
			// The browser is the program started and the address its argument; the joined string
			// is only logged.
			string shellCall = UserConfig.Browser + " http://bulletin-desktop.example";
			try {
				System.Diagnostics.Process.Start(UserConfig.Browser, "http://bulletin-desktop.example");
			} catch(Exception e) {
				Console.WriteLine("Could not start Browser: "+e.Message);
				Console.WriteLine(shellCall);
			}

		}

        private void OnLinkEnter(object o, EnterNotifyEventArgs args) {
            // The hand cursor is set on the event box's window, so it applies only while the
            // pointer is over the link.
            this.clickableLabel.GdkWindow.Cursor = new Gdk.Cursor(Gdk.CursorType.Hand2);
        }

        private void OnLinkLeave(object o, LeaveNotifyEventArgs args) {
            // Restores the plain arrow when the pointer leaves the link.
            this.clickableLabel.GdkWindow.Cursor = new Gdk.Cursor(Gdk.CursorType.TopLeftArrow);
        }
	}
}
