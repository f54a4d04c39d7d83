using System;
using System.IO;

namespace LiveBB
{
	/// <summary>
	/// The settings of this build, read from Config/BaseConfig.xml; one element a setting.
	/// </summary>
	public class BaseConfig
	{
		private static String filename = "Config" + Path.DirectorySeparatorChar + "BaseConfig.xml";

		public static String Title;
		/// <summary>The forum address that a click on the widget's title opens.</summary>
		public static String Link;
		/// <summary>The forum address that LiveRequest asks for the user's counts.</summary>
		public static String RequestUrl;
		public static String ImagePath;
		/// <summary>Name of the encoding that passwords are hashed in, as the forum does.</summary>
		public static String Encoding;
		public static String BackColor;
		public static String ForeColor;
		public static String LinuxFont;
		public static String LinuxFontSize;

		public static void LoadConfig()
		{
			Util.LoadFields(typeof(BaseConfig), filename);
		}
	}
}
