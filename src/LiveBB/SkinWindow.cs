using Gtk;
using Gdk;

namespace LiveBB {
	/// <summary>
	/// Undecorated window that the user can drag by any point, with the position saved on release
	/// unless locked.
	/// </summary>
	public class SkinWindow: Gtk.Window {
		
		double offsetX, offsetY;
		bool savePosition;
		
		public SkinWindow(string title):base(Gtk.WindowType.Toplevel) {
   			Events |= Gdk.EventMask.ButtonPressMask;
     		Events |= Gdk.EventMask.ButtonReleaseMask;
     		Events |= Gdk.EventMask.ButtonMotionMask;

     		ButtonPressEvent += this.OnButtonPressEvent;
     		ButtonReleaseEvent += this.OnButtonReleaseEvent;
     		MotionNotifyEvent += this.OnButtonMotionEvent;
           	this.Title   = title;
           	this.SetIconFromFile(BaseConfig.ImagePath+"icon.png");
           	
           	this.Decorated = false;

			
			this.ModifyBg(StateType.Normal,Util.GetGdkColor(BaseConfig.BackColor));
            this.ModifyFg(StateType.Normal,Util.GetGdkColor(BaseConfig.ForeColor));

           	this.ShowAll();
		}
		
		public bool SavePosition {
			set{ this.savePosition = value;}
		}
		
		private void OnButtonPressEvent (object o, ButtonPressEventArgs a)
		{
			if (UserConfig.Locked) {
				return;
			}
			// The pointer position inside the window is kept so the window moves without jumping
			// under the cursor. It is taken from the root position, since a press on a child with
			// its own window, such as the title, gives X and Y inside that child.
			int originX, originY;
			this.GdkWindow.GetOrigin(out originX, out originY);
			offsetX = a.Event.XRoot - originX;
			offsetY = a.Event.YRoot - originY;
		}

		private void OnButtonMotionEvent (object o, MotionNotifyEventArgs a)
		{
			if (UserConfig.Locked) {
				return;
			}
			// The window's top-left corner is the pointer's screen position minus the grab offset,
			// for example root 500 minus offset 20 gives 480.
			int newPosX = (int) (a.Event.XRoot - offsetX);
			int newPosY = (int) (a.Event.YRoot - offsetY);
			this.Move(newPosX,newPosY);
			
		}
		
		private void OnButtonReleaseEvent (object o, ButtonReleaseEventArgs a)
		{
			if (UserConfig.Locked) {
				return;
			}
			if (this.savePosition) {
				// Saved with the same formula as the last move, so the stored position matches
				// where the window ended up.
				UserConfig.PosX = (int) (a.Event.XRoot - offsetX);
				UserConfig.PosY = (int) (a.Event.YRoot - offsetY);
				UserConfig.SaveConfigFile();
			}
		}
		
	}
}
