using System;
using System.Runtime.InteropServices;
using Gdk;

namespace Egg
{
	internal enum SystemTrayOrientation
	{
		Horz,
		Vert
	}

	/// <summary>
	/// The numbers are the tray protocol opcodes, so they are set explicitly rather than taken from
	/// declaration order.
	/// </summary>
	internal enum SystemTrayMessage 
	{
		RequestDock = 0,
		CancelMessage = 2,
		BeginMessage = 1
	}

	/// <summary>
	/// The field order and sizes must match the native X client message event.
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
