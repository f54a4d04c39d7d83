/*
 * Docks a GTK plug into the system tray through direct Xlib calls. The constructor only hooks the
 * Realized event, because the plug has no X window id to report until it is realized. On
 * realization the handler looks up who owns the tray selection for this screen and sends that
 * owner a client message asking it to dock the plug's window. The enums and struct below mirror
 * the X protocol values and event layout that this message needs.
 */
using System;
using System.Runtime.InteropServices;
using Gdk;

namespace Egg
{
	/// <summary>
	/// A plug that docks into the screen's system tray (freedesktop.org System Tray Protocol) once
	/// it is realized. With no tray running it stays undocked and nothing else happens.
	/// </summary>
	public class TrayIcon : Gtk.Plug
	{
		[DllImport ("libgdk-x11-2.0.so.0")]
		static extern IntPtr gdk_x11_display_get_xdisplay (IntPtr display);
		[DllImport ("libX11.so.6")]
		static extern IntPtr XInternAtom (IntPtr display, string atom_name, bool only_if_exists);
		[DllImport ("libX11.so.6")]
		static extern IntPtr XGetSelectionOwner (IntPtr display, IntPtr atom);
		[DllImport ("libX11.so.6")]
		static extern int XGrabServer (IntPtr display);
		[DllImport ("libX11.so.6")]
		static extern int XUngrabServer (IntPtr display);
		[DllImport ("libX11.so.6")]
		static extern int XSendEvent (IntPtr display, IntPtr window, bool propagate, IntPtr event_mask, ref XClientMessageEvent send_event);
		[DllImport ("libX11.so.6")]
		static extern int XSync (IntPtr display, bool discard);

		/// <summary>
		/// Socket id 0 creates the plug unattached; it gets embedded only once the tray answers the
		/// dock request.
		/// </summary>
		public TrayIcon (string name) : base (0)
		{
			this.Title = name;
			this.Realized += new EventHandler (this.OnRealized);
		}

		private void OnRealized (object o, EventArgs args)
		{
			IntPtr display = gdk_x11_display_get_xdisplay (this.Display.Handle);
			// The atom name carries the screen number, so screen 0 gives _NET_SYSTEM_TRAY_S0;
			// passing false creates the atom if it does not exist yet.
			IntPtr selection = XInternAtom (display, "_NET_SYSTEM_TRAY_S" + this.Screen.Number, false);
			// The server is grabbed so the tray cannot go away between the owner look-up and the
			// request.
			XGrabServer (display);
			IntPtr manager = XGetSelectionOwner (display, selection);
			// Zero means no tray owns the selection, so no request is sent, but the server is
			// still ungrabbed below.
			if (manager != IntPtr.Zero) {
				XClientMessageEvent ev = new XClientMessageEvent ();
				ev.type = XEventName.ClientMessage;
				ev.display = display;
				ev.window = manager;
				ev.message_type = XInternAtom (display, "_NET_SYSTEM_TRAY_OPCODE", false);
				// Format 32 makes the payload five long-sized words, which is why ptr1 to ptr5 are
				// IntPtr.
				ev.format = 32;
				ev.ptr1 = IntPtr.Zero;	// CurrentTime
				// The second data word is the tray opcode and the third is the window to dock, the
				// plug's X id; ptr4 and ptr5 stay zero.
				ev.ptr2 = (IntPtr) SystemTrayMessage.RequestDock;
				ev.ptr3 = (IntPtr) this.Id;
				XSendEvent (display, manager, false, (IntPtr) EventMask.NoEventMask, ref ev);
				// Flushes the request to the server before the grab is released.
				XSync (display, false);
			}
			XUngrabServer (display);
		}
	}

	internal enum XEventName
	{
		ClientMessage = 33
	}

	internal enum SystemTrayOrientation
	{
		Horz,
		Vert
	}

	/// <summary>
	/// Values are the tray protocol opcodes; of these, the shown code sends RequestDock.
	/// </summary>
	internal enum SystemTrayMessage 
	{
		RequestDock = 0,
		CancelMessage = 2,
		BeginMessage = 1
	}

	/// <summary>
	/// Sequential layout mirrors Xlib's XClientMessageEvent, so XSendEvent reads the fields by
	/// position and their order and sizes must not change; bool marshals as a 4-byte int, matching
	/// Xlib's Bool.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	internal struct XClientMessageEvent 
	{
		internal XEventName type;
		internal IntPtr serial;
		internal bool send_event;
		internal IntPtr display;
		internal IntPtr window;
		internal IntPtr message_type;
		internal int format;
		internal IntPtr ptr1, ptr2, ptr3, ptr4, ptr5;
	}

}
