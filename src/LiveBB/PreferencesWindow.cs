/*
 * Edits the user settings in a modal, always-on-top, borderless window with widgets placed at
 * fixed coordinates. Nickname, favorites and browser are copied into UserConfig only when OK
 * passes the favorites check. The password hash cannot be typed here: PasswordDialog supplies it
 * through SetPWHash. The favorites check box writes EnableFavs at once. After saving, the window
 * closes and asks the main window to resize and refresh, so the new settings take effect right
 * away.
 */
using System;
using Gtk;

namespace LiveBB {

	public class PreferencesWindow : SkinWindow {
		
		private Gtk.Entry entryNickname;
		private Gtk.Entry entryFavorites;
		private Gtk.Entry entryPWHash;
		private Gtk.Entry entryBrowser;
		private MainWindow mainWindow;
		
		public PreferencesWindow(MainWindow mainWindow):base(BaseConfig.Title+" - "+Texts.MenuPreferences) {

			this.mainWindow = mainWindow;
			
			this.SetPosition(WindowPosition.CenterAlways);
			this.KeepAbove = true;
			this.Modal = true;
			
			// Resize and the size request use the same numbers, so the window starts at 328 by 210
			// and cannot shrink below it.
			int width = 328;
			int height = 210;
			this.Resize(width,height);
			
			// Mindestgroesse setzen
			this.WidthRequest  = width;
			this.HeightRequest = height;
			
			// Objekte erstellen
			ModifiedLabel labelTitle = new ModifiedLabel();
			labelTitle.Text = "<u>"+Texts.PreferencesTitle+"</u>";
			labelTitle.UseMarkup = true;
			labelTitle.WidthRequest = width;
			labelTitle.Justify = Gtk.Justification.Center;
			
			ModifiedLabel labelNickname = new ModifiedLabel();
			labelNickname.Text = Texts.PreferencesNickname;
			
			ModifiedLabel labelPWHash = new ModifiedLabel();
			labelPWHash.Text = Texts.PreferencesPasswordHash;
			
			ModifiedLabel labelFavorites = new ModifiedLabel();
			labelFavorites.Text = Texts.Favorites;


			ModifiedLabel labelBrowser = new ModifiedLabel();
			labelBrowser.Text = Texts.PreferencesBrowser;

			
			this.entryNickname = new Gtk.Entry();
			entryNickname.WidthRequest = 144;
			entryNickname.Text = UserConfig.Nickname;
			
			this.entryPWHash = new Gtk.Entry();
			entryPWHash.WidthRequest = 240;
			// Read-only here; the hash changes only through SetPWHash.
			entryPWHash.Sensitive = false;
			entryPWHash.Text = UserConfig.PWHash;
			
			this.entryFavorites = new Gtk.Entry();
			entryFavorites.WidthRequest = 220;
			// Enabled only while favorites are on; the check box handler keeps it in step.
			entryFavorites.Sensitive = UserConfig.EnableFavs;
			entryFavorites.Text = UserConfig.Favorites;

			this.entryBrowser = new Gtk.Entry();
			entryBrowser.WidthRequest = 240;
			entryBrowser.Text = UserConfig.Browser;

			
			Gtk.Button buttonPW   = new Gtk.Button(Texts.PreferencesPassword);
			buttonPW.WidthRequest = 88;
			buttonPW.Clicked  += new EventHandler(this.buttonPasswordHandler);
			
			Gtk.Button buttonOK   = new Gtk.Button(Texts.PreferencesOK);
			buttonOK.Clicked  += new EventHandler(this.buttonOKHandler);
			
			Gtk.CheckButton checkbuttonFavourites = new Gtk.CheckButton();
			checkbuttonFavourites.Active = UserConfig.EnableFavs;
			checkbuttonFavourites.Toggled += new EventHandler(this.checkbuttonFavouritesHandler);
			
			Gtk.Tooltips tooltipFavorites = new Gtk.Tooltips();
			tooltipFavorites.SetTip(this.entryFavorites,Texts.PreferencesFavoritesTooltip,null);	

			Gtk.Tooltips tooltipBrowser = new Gtk.Tooltips();
			tooltipBrowser.SetTip(this.entryBrowser,Texts.PreferencesBrowserTooltip,null);	

			
			Gtk.Fixed fix = new Gtk.Fixed();
			this.Add(fix);
			
			fix.Put(labelTitle,0,6);
			
			fix.Put(labelNickname,10,45);
			fix.Put(this.entryNickname,80,41);
			fix.Put(buttonPW,232,41);
			
			fix.Put(labelPWHash,10,75);
			fix.Put(this.entryPWHash,80,71);
			
			fix.Put(labelFavorites,10,105);
			fix.Put(checkbuttonFavourites,75,100);
			fix.Put(this.entryFavorites,100,101);
			
			fix.Put(labelBrowser,10,135);
			fix.Put(this.entryBrowser,80,130);
			
			fix.Put(buttonOK,146,175);
			
			this.ShowAll();
			

			
		}
		
		private void buttonPasswordHandler(object obj,EventArgs args) {
			new PasswordDialog(this);
		}
		
		
		private void checkbuttonFavouritesHandler(object obj, EventArgs args) {
			CheckButton button = (CheckButton)obj;
			// Written to UserConfig at once rather than on OK, and written to the file by the next
			// SaveConfigFile.
			UserConfig.EnableFavs = button.Active;
			this.entryFavorites.Sensitive = UserConfig.EnableFavs;
		}
		
		
		private void buttonOKHandler(object obj,EventArgs args) {
			// An invalid favorites string stops the save: the error box runs modally, and the
			// return leaves this window open with nothing copied or saved.
			if (! UserConfig.CheckFavorites(this.entryFavorites.Text)) {
				MessageDialog mg = new MessageDialog (this, 
								  					 DialogFlags.DestroyWithParent, 
													 MessageType.Error, 
													 ButtonsType.Close, 
													 Texts.PreferencesErrorFavorites );
				mg.Run ();
				mg.Destroy();
				return;
			}
			UserConfig.Nickname   = this.entryNickname.Text;
			UserConfig.Favorites  = this.entryFavorites.Text;
			UserConfig.Browser    = this.entryBrowser.Text;
			UserConfig.SaveConfigFile();
			// The main window is called after this window is destroyed. resizeWindow applies
			// EnableFavs, and refreshData starts a request with the new nickname and hash.
			this.Destroy();
			
			// calling method in parent window
			this.mainWindow.resizeWindow();
			this.mainWindow.refreshData();
		}
		
		/// <summary>
		/// Updates the shown hash and UserConfig in memory; it reaches the file on the next
		/// SaveConfigFile, such as the one run by OK.
		/// </summary>
		public void SetPWHash(string hash) {
			this.entryPWHash.Text = hash;
		 	UserConfig.PWHash = hash;
		  
		}
	}
}
