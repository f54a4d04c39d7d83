/*
 * Runs the desktop widget: a borderless, sticky window over a background image that shows the
 * board name, post and thread stats and a private-message counter. A tray icon's right-click menu
 * toggles visibility, stacking and locking, and opens the preferences and about windows. Main
 * loads the configs and texts before GTK starts, and the MainWindow constructor itself enters the
 * GTK main loop, so Main blocks there until Quit. Data refreshes every minute on a worker thread,
 * which fills LiveData and hands back to the GTK thread through Application.Invoke; setControls
 * then redraws the labels.
 */
using System;
using System.Web;
using Gtk;
using GLib;

namespace LiveBB {

    public class MainWindow : SkinWindow {

        ModifiedLabel labelLiveName;
        ModifiedLabel labelStatsText;
        ModifiedLabel labelStatsValues;
        ModifiedLabel labelCountPM;
        
        Gtk.Image iconPM;

		Gtk.EventBox clickableLabel;

        /// <summary>
        /// Pixel sizes matching the background layout; the big height leaves room for the two
        /// favorites rows shown when EnableFavs is on.
        /// </summary>
        int windowWidth       = 232;
        int windowHeightSmall = 69;
        int windowHeightBig   = 93;
        
		public MainWindow() : base(BaseConfig.Title) {

			// InitializeComponent calls ShowAll, so visibility is settled afterwards from
			// UserConfig.Visible.
			this.Hide();
			this.InitializeComponent();
			this.DeleteEvent += new DeleteEventHandler(this.OnWindowDelete);
			// Lets SkinWindow store the dragged position in UserConfig and save it on button
			// release.
			this.SavePosition = true;
			
			this.addTrayIcon();

			this.Visible = UserConfig.Visible;
			// Stacking and saved position are applied before the window is shown.
			this.setZPosition();
			this.setDesktopLocation();
			if (UserConfig.Visible) {
				this.Show();
			}

          	// Placeholder until the first refresh finishes; setControls replaces it on the GTK
          	// thread.
          	this.labelLiveName.Text   = "<u>"+Texts.RequestData+"</u>";
            this.labelLiveName.UseMarkup = true;
            
            this.refreshData();

			// refreshData returns true, so GLib keeps calling it every 60 000 ms while the loop
			// runs.
			GLib.Timeout.Add(60000, new TimeoutHandler(this.refreshData));
			
            // The main loop runs inside the constructor; control returns to Main only after
            // Application.Quit.
            Gtk.Application.Run();
        }

        public static void Main(string[] args) {

			try {
				// Config and texts load before GTK init and before the window is built, because
				// the constructor reads BaseConfig, UserConfig and Texts. Any exception from setup
				// or from the loop is printed and the program ends.
				UserConfig.LoadConfig();
				BaseConfig.LoadConfig();
				Texts.LoadTexts();
				Gtk.Application.Init();
				new MainWindow();
			} catch (Exception e) {
				Console.WriteLine(e.Message);
			}

        }


		/// <summary>
		/// Places widgets at fixed coordinates over the background. The counter and its icon sit in
		/// the bottom-right corner of the small height. For a 16 by 16 icon, locX = 232 - 16 - 3 =
		/// 213 and locY = 69 - 16 - 2 = 51, which puts the count label at (202, 53). Both start
		/// hidden and appear once setControls sees a nonzero count. The nickname is HTML-encoded
		/// because the label parses markup, so a name containing &lt; or &amp; keeps the markup
		/// valid.
		/// </summary>
		private void InitializeComponent() {
		
			this.Stick();
			this.SkipPagerHint  = true;
			this.SkipTaskbarHint = true;
			
			Gdk.Pixbuf backgroundPixbuf = new Gdk.Pixbuf(BaseConfig.ImagePath+"background.png");
			Gtk.Image  background       = new Gtk.Image(backgroundPixbuf);

           	this.labelLiveName = new ModifiedLabel();
			this.labelLiveName.SetRegular();

			if (LiveData.ErrorMsg.Length>0) {
				this.labelLiveName.Text = LiveData.ErrorMsg;
			} else {
				this.labelLiveName.Text = "<u>"+BaseConfig.Title+": "+HttpUtility.HtmlEncode(UserConfig.Nickname)+"</u>";
			}
            this.labelLiveName.UseMarkup = true;

			this.clickableLabel = new Gtk.EventBox();
			this.clickableLabel.Add(labelLiveName);
			this.clickableLabel.VisibleWindow = false;
			this.clickableLabel.ButtonPressEvent += new ButtonPressEventHandler(this.OnLabelLiveNameClick);
			this.clickableLabel.EnterNotifyEvent += new EnterNotifyEventHandler(this.OnLabelLiveEnter);
			this.clickableLabel.LeaveNotifyEvent += new LeaveNotifyEventHandler(this.OnLabelLiveLeave);

            this.labelStatsText = new ModifiedLabel();
          	this.labelStatsValues  = new ModifiedLabel();
          	this.labelStatsValues.Justify = Gtk.Justification.Center;

          	this.labelCountPM     = new ModifiedLabel();
          	this.labelCountPM.WidthRequest = 12;
          	this.labelCountPM.Text = LiveData.CountPMS.ToString();

			Gdk.Pixbuf pmPixbuf  = new Gdk.Pixbuf(BaseConfig.ImagePath+"newpm.png");
			this.iconPM = new Gtk.Image(pmPixbuf);
			
			// Position in rechter unterer Ecke 
			int locX = this.windowWidth - pmPixbuf.Width - 3;
			int locY = this.windowHeightSmall - pmPixbuf.Height - 2;
			
			Gtk.Fixed fix = new Gtk.Fixed();
			fix.Add(background);
			fix.Put(this.clickableLabel,6,5);
			fix.Put(this.labelStatsText,8,24);
			fix.Put(this.labelStatsValues,96,24);
			fix.Put(this.labelCountPM,locX-11,locY+2);
			fix.Put(this.iconPM,locX,locY);
			
			this.Add(fix);
			this.resizeWindow();
			this.ShowAll();
			// "CountPM"-Label und Icon am Anfang verstecken
			this.labelCountPM.Hide();
			this.iconPM.Hide();
			
		}

		/// <summary>
		/// Opens BaseConfig.Link the same way the about link does; a failed start is only logged.
		/// </summary>
		private void OnLabelLiveNameClick(object o, ButtonPressEventArgs args) {
			string shellCall = UserConfig.Browser + " "+ BaseConfig.Link;
			try {
				System.Diagnostics.Process.Start(UserConfig.Browser, BaseConfig.Link);
			} catch(Exception e) {
				Console.WriteLine("Could not start Browser: "+e.Message);
				Console.WriteLine(shellCall);
			}
		}
			
        private void OnLabelLiveEnter(object o, EnterNotifyEventArgs args) {
            this.clickableLabel.GdkWindow.Cursor = new Gdk.Cursor(Gdk.CursorType.Hand2);
        }

        private void OnLabelLiveLeave(object o, LeaveNotifyEventArgs args) {
            this.clickableLabel.GdkWindow.Cursor = new Gdk.Cursor(Gdk.CursorType.TopLeftArrow);
        }

		/// <summary>
		/// The tray image is wrapped in an EventBox so it can receive the button presses that open
		/// the menu.
		/// </summary>
		private void addTrayIcon() {

			Gtk.Image trayImage = new Gtk.Image(BaseConfig.ImagePath+"icon.png");
			Gtk.EventBox eb = new EventBox();
			eb.Add(trayImage);
			eb.ButtonPressEvent += new ButtonPressEventHandler (this.OnTrayiconClick);

			Egg.TrayIcon trayIcon = new Egg.TrayIcon(BaseConfig.Title);
			trayIcon.Add(eb);
			trayIcon.ShowAll();	

		}

		/// <summary>
		/// Only the right button (3) opens a menu. The menu is built fresh on each click, so the
		/// check items show the current UserConfig values.
		/// </summary>
		private void OnTrayiconClick(object o, ButtonPressEventArgs args) {

			// rechte Maustaste
			if ( args.Event.Button==3 ) {
				
				// Menu-Aufbau
				Gtk.Menu popupMenu = new Menu();
				
				// Eintraege erstellen
				Gtk.CheckMenuItem menuItemVisible     = new CheckMenuItem(Texts.MenuVisible);
				Gtk.CheckMenuItem menuItemAlwaysOnTop = new CheckMenuItem(Texts.MenuAlwaysOnTop);
				Gtk.CheckMenuItem menuItemLocked      = new CheckMenuItem(Texts.MenuLocked);
				Gtk.SeparatorMenuItem separatorItem1  = new SeparatorMenuItem();
				Gtk.ImageMenuItem menuItemPreferences = new ImageMenuItem(Texts.MenuPreferences);
				Gtk.ImageMenuItem menuItemAbout       = new ImageMenuItem(Texts.MenuAbout);
				Gtk.SeparatorMenuItem separatorItem2  = new SeparatorMenuItem();
				Gtk.ImageMenuItem menuItemExit        = new ImageMenuItem(Texts.MenuExit);
				
				// Status und Bilder setzen
				menuItemVisible.Active     = UserConfig.Visible;
				menuItemAlwaysOnTop.Active = UserConfig.AlwaysOnTop;
				menuItemLocked.Active      = UserConfig.Locked;
				menuItemPreferences.Image  = new Gtk.Image(Stock.Preferences,IconSize.Menu);
				menuItemAbout.Image        = new Gtk.Image(Stock.About,IconSize.Menu);
				menuItemExit.Image         = new Gtk.Image(Stock.Quit,IconSize.Menu);

				// In Menu einfuegen
				popupMenu.Add(menuItemVisible);
				popupMenu.Add(menuItemAlwaysOnTop);
				popupMenu.Add(menuItemLocked);
				popupMenu.Add(separatorItem1);
				popupMenu.Add(menuItemPreferences);
				popupMenu.Add(menuItemAbout);
				popupMenu.Add(separatorItem2);
				popupMenu.Add(menuItemExit);

				// signal handler
				menuItemVisible.Activated += new EventHandler (this.OnMenuClickVisible);
				// Handlers are connected only after Active is set above. Setting Active on a
				// CheckMenuItem emits Activated, so connecting earlier would flip the settings
				// while the menu is being built.
				menuItemAlwaysOnTop.Activated += new EventHandler (this.OnMenuClickAlwaysOnTop);
				menuItemLocked.Activated += new EventHandler (this.OnMenuClickLocked);
				menuItemPreferences.Activated += new EventHandler (this.OnMenuClickPreferences);
				menuItemAbout.Activated += new EventHandler (this.OnMenuClickAbout);
				menuItemExit.Activated += new EventHandler (this.OnMenuClickExit);

				// anzeigen
				popupMenu.ShowAll();
				// Passing the event's button and time lets the menu follow the same press that
				// opened it.
				popupMenu.Popup(null,null,null,IntPtr.Zero,args.Event.Button,args.Event.Time);		
			} 
		}

		private void OnMenuClickVisible(object o, EventArgs args) {
			// Window visibility and the config flag flip separately and stay in step because both
			// start from UserConfig.Visible. The saved position and stacking are then reapplied.
			this.Visible = ! this.Visible;
			UserConfig.Visible = ! UserConfig.Visible;
			this.setDesktopLocation();
			this.setZPosition();
			UserConfig.SaveConfigFile();
		}
			
		private void OnMenuClickAlwaysOnTop(object o, EventArgs args) {
			UserConfig.AlwaysOnTop = !UserConfig.AlwaysOnTop;
			this.setZPosition();
			this.setDesktopLocation();
			UserConfig.SaveConfigFile();
		}
		
		/// <summary>
		/// Only SkinWindow reads Locked: its drag handlers return early while it is set.
		/// </summary>
		private void OnMenuClickLocked(object o, EventArgs args) {
			UserConfig.Locked = ! UserConfig.Locked;
			UserConfig.SaveConfigFile();
		}

		private void OnMenuClickPreferences(object o, EventArgs args) {
			// The preferences window shows itself and, on OK, calls resizeWindow and refreshData
			// back on this window.
			new PreferencesWindow(this);
		}
		
		private void OnMenuClickAbout(object o, EventArgs args) {
			new AboutDialog();
		}
		
		private void OnMenuClickExit(object o, EventArgs args) {
			Gtk.Application.Quit();
		}

        /// <summary>
        /// Runs on a worker thread. Without a nickname or password hash no request is made and an
        /// error text is set instead. Widgets are touched only in setControls, which Invoke queues
        /// to the GTK thread.
        /// </summary>
        private void refreshDataThread() {
			if (UserConfig.Nickname=="" || UserConfig.PWHash=="") {
				LiveData.ErrorMsg = Texts.ErrorMissingData;
			} else {
             	LiveRequest.RequestData(UserConfig.Nickname,UserConfig.PWHash);
			}
             Gtk.Application.Invoke(this.setControls);
        }

        public bool refreshData() {
             // Each call starts a new thread and returns at once; returning true keeps the GLib
             // timeout repeating.
             System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(refreshDataThread));
             t.Start();
            return true;
        }
        
        private void setControls(object sender, EventArgs args) {

          	if (LiveData.ErrorMsg.Length>0) {
            	this.labelLiveName.Text = "<u>"+LiveData.ErrorMsg+"</u>";
            } else {
            	this.labelLiveName.Text = "<u>"+BaseConfig.Title+": "+HttpUtility.HtmlEncode(UserConfig.Nickname)+"</u>";
            }
            this.labelLiveName.UseMarkup = true;
            setStatsLabels();
            
            // The label holds the last count, zero included, so the popup appears whenever the
            // count rises, for example from 0 to 1 or from 2 to 3.
            if (Convert.ToInt32(this.labelCountPM.Text)<LiveData.CountPMS) {
            	new NewPMDialog();
            }
                
            // Zero hides both icon and counter and resets the text, which is what the next
            // comparison reads.
            if (LiveData.CountPMS==0) {
				this.iconPM.Hide();
				this.labelCountPM.Hide();
				this.labelCountPM.Text = "0";
			} else {
				this.labelCountPM.Text = LiveData.CountPMS.ToString();
				this.labelCountPM.Show();
				this.iconPM.Show();
			}
        
        }
        
        private void setDesktopLocation() {
        	this.Move(UserConfig.PosX,UserConfig.PosY);	
        }
        
		private void setZPosition() {
			// Without always-on-top, the window stays beneath other windows like a desktop widget.
			if (! UserConfig.AlwaysOnTop) {
				this.KeepBelow   = true;
			} else {
				this.KeepAbove = true;
			}
		}
		
		/// <summary>
		/// Public so the preferences window can apply a changed EnableFavs. The height follows the
		/// favorites setting and the stats labels are rebuilt with or without their two extra rows.
		/// </summary>
		public void resizeWindow() {
			
			if (UserConfig.EnableFavs) {
				this.Resize(this.windowWidth,this.windowHeightBig);
			} else {
				this.Resize(this.windowWidth,this.windowHeightSmall);
			}
			this.setStatsLabels();
					
		}
		
		/// <summary>
		/// Names go in the left label and values in the right one, and each line of one matches the
		/// same line of the other. Any row added to one label must be added to the other in the
		/// same order.
		/// </summary>
		private void setStatsLabels() {
		
		
            this.labelStatsText.Text = Texts.NewPosts+Environment.NewLine
            						  +Texts.NewThreads+Environment.NewLine
            						  +Texts.LastVisit;
          	this.labelStatsValues.Text  = LiveData.CountPosts+Environment.NewLine
          								 +LiveData.CountThreads+Environment.NewLine
          								 +LiveData.Timespan;

		 	if (UserConfig.EnableFavs) {
			 	
			 	this.labelStatsText.Text   += Environment.NewLine
			 							     +Texts.FavPosts+Environment.NewLine
			 							     +Texts.FavThreads;
			 							     
			 	this.labelStatsValues.Text += Environment.NewLine
			 							     +LiveData.CountFavPosts+Environment.NewLine
			 							     +LiveData.CountFavThreads;
			 							     
		 	}
		
		}
		
        private void OnWindowDelete(object sender, DeleteEventArgs a) {
            Gtk.Application.Quit();
            // RetVal true stops GTK's default destroy of the window; the program ends through Quit
            // instead.
            a.RetVal = true;
        }



    }
}
