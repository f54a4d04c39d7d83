using GLib;
using Gtk;
using Gdk;

namespace LiveBB {
	/// <summary>
	/// Popup in the bottom-right corner that destroys itself after five seconds.
	/// </summary>
	public class NewPMDialog : Gtk.Dialog{
		
		public NewPMDialog() {

			this.SkipPagerHint   = true;
			this.SkipTaskbarHint = true ;
			
			this.ModifyBg(StateType.Normal,Util.GetGdkColor(BaseConfig.BackColor));
            this.ModifyFg(StateType.Normal,Util.GetGdkColor(BaseConfig.ForeColor));


			this.Decorated = false;
			this.KeepAbove = true;

			this.HeightRequest = 24;
					
			// Objekte erstellen
          	Pixbuf pixIconNewPM = new Pixbuf(BaseConfig.ImagePath+"icon.png");
       		Gtk.Image iconNewPM = new Gtk.Image(pixIconNewPM);
		   	
		    ModifiedLabel labelNewPM = new ModifiedLabel();
		    labelNewPM.Text = Texts.NewPM;
		    
		    
			Gtk.HBox hbox = new Gtk.HBox(false,0);
			hbox.PackStart(iconNewPM,false,false,4);
			hbox.PackStart(labelNewPM,false,false,4);

          	// Objekte dem Default-Vbox des Dialogs hinzufuegen
			this.Remove(this.VBox);
			this.Add(hbox);
			
			this.ShowAll();
			
			// Positionierung         
			this.Gravity = Gdk.Gravity.SouthEast;
			// With south-east gravity the point moved to is still the top-left one plus the size.
			int popupWidth, popupHeight;
			this.GetSize(out popupWidth, out popupHeight);
			int posx   = this.Screen.Width - popupWidth;
			int posy   = this.Screen.Height - popupHeight;
			this.Move(posx,posy);

			// Fenster nach 5 Sekunden zerstoeren
			GLib.Timeout.Add(5000, new TimeoutHandler(this.destroyWindow));

		}
		
		/// <summary>
		/// Returning false makes the timeout run just once.
		/// </summary>
		public bool destroyWindow() {
			this.Destroy();
			return false;
		}
		
		
	}
}
