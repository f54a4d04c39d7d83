/*
 * Asks for the password in a small, modal, borderless dialog with a masked entry, hiding the
 * preferences window in the meantime. Pressing Return hashes the text with UserConfig.getMD5Hash,
 * hands the hash to PreferencesWindow.SetPWHash and closes the dialog.
 */
using Gtk;

namespace LiveBB {
	public class PasswordDialog : Gtk.Dialog {
		
		private PreferencesWindow preferencesWindow;

		public PasswordDialog(PreferencesWindow preferencesWindow) {

			this.Hide();
			this.preferencesWindow = preferencesWindow;
			preferencesWindow.Hide();
			// Closing the prompt any other way, such as Escape, brings the preferences back too.
			this.Destroyed += delegate { preferencesWindow.Show(); };
			
			this.SetPosition(WindowPosition.CenterAlways);
			this.Modal = true;

			this.Title   =  Texts.PreferencesPassword;
			this.SetIconFromFile(BaseConfig.ImagePath+"icon.png");
			
			this.ModifyBg(StateType.Normal,Util.GetGdkColor(BaseConfig.BackColor));
            this.ModifyFg(StateType.Normal,Util.GetGdkColor(BaseConfig.ForeColor));

			this.Decorated = false;
			this.HeightRequest = 32;
			
			ModifiedLabel labelPassword = new ModifiedLabel();
			labelPassword.Text = Texts.PreferencesPassword;
		    
		    Gtk.Entry entry = new Gtk.Entry();
		    entry.WidthRequest = 210;
		    entry.Visibility = false;
		    entry.InvisibleChar = '*';
		    entry.KeyReleaseEvent += new KeyReleaseEventHandler(this.OnKeyReleased);
		    
			Gtk.HBox hbox = new Gtk.HBox(false,0);
			hbox.PackStart(labelPassword,false,false,4);
			hbox.PackStart(entry,false,false,4);

			// The default VBox is removed so the single row is the dialog's only child.
			this.Remove(this.VBox);
			this.Add(hbox);
			this.ShowAll();
			this.Show();

		}
		
		private void OnKeyReleased(object o, KeyReleaseEventArgs args) {
			Gdk.EventKey key   = args.Event;
			Gtk.Entry    entry = (Gtk.Entry) o;
			// Only Return commits, and an empty entry is hashed too; other keys just edit the
			// text.
			if (key.Key == Gdk.Key.Return ) {
				string hash = UserConfig.getMD5Hash(entry.Text);
				this.preferencesWindow.SetPWHash(hash);
				this.preferencesWindow.Show();
				this.Dispose();
				this.Destroy();
			}
		}
		
		
		
	}
}
