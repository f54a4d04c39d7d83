/*
 * Puts an image in the tray through an Egg tray icon. A right-click (button 3) pops up the menu
 * assigned through ContextMenu, so it has to be set before the first right-click.
 */
using Gtk;
using Egg;

namespace LiveBB {
	
	public class TrayIcon {
		
		private Menu contextMenu;
		
		public TrayIcon(string iconfile, string name) {

			EventBox eventbox = new Gtk.EventBox();
		    eventbox.Add(new Gtk.Image (iconfile));
		    eventbox.ButtonPressEvent += new ButtonPressEventHandler (OnImageClick);

		    Egg.TrayIcon trayIcon = new Egg.TrayIcon(name);
			trayIcon.Add (eventbox);
			trayIcon.ShowAll();
		}
		
		public Menu ContextMenu {
			set {this.contextMenu = value;}
		}
		
		private void OnImageClick (object o, ButtonPressEventArgs args) {
			if ( args.Event.Button==3 ) {
				contextMenu.Popup(null,null,null,System.IntPtr.Zero, args.Event.Button, args.Event.Time);
			} 
		}


	}
}
