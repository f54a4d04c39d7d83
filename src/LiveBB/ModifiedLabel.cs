/*
 * A label using the configured font in bold and the foreground colour; SetRegular swaps to regular
 * weight, keeping family and size.
 */
using Gtk;


namespace LiveBB {
	public class ModifiedLabel : Gtk.Label {
		
		public ModifiedLabel():base("") {
			this.ModifyFont(Pango.FontDescription.FromString(BaseConfig.LinuxFont+" Bold "+BaseConfig.LinuxFontSize));
			this.ModifyFg(StateType.Normal,Util.GetGdkColor(BaseConfig.ForeColor));
		}

		public void SetRegular() {
			this.ModifyFont(Pango.FontDescription.FromString(BaseConfig.LinuxFont+" Regular "+BaseConfig.LinuxFontSize));
		}
		
	}
}
