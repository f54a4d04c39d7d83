/*
 * Holds the user's settings in static fields with built-in defaults and stores them in an XML
 * file. Until LoadConfig runs, every value is its default; LoadConfig then either reads the file,
 * replacing each setting it finds, or writes a new file from the defaults. SaveConfigFile writes
 * each setting as plain text, and the reader matches the same element names, so both must change
 * together when a setting is added. I/O and parse errors are only printed to the console. A hex
 * MD5 helper and a character check for favorites lists sit alongside.
 */
using System;
using System.IO;
using System.Xml;
using System.Web;
using System.Security.Cryptography;
using System.Text;

namespace LiveBB
{
	public class UserConfig 
	{
		#region private static String filename;

		/// <summary>
		/// The path is relative to the working directory, for example Config/UserConfig.xml on
		/// Linux; nothing here creates the Config folder, so without it saving fails and only
		/// prints a message.
		/// </summary>
		private static String filename = "Config" + Path.DirectorySeparatorChar + "UserConfig.xml";
		#endregion

		#region private static double opacity;

		/**
		 * Speichert die Transparenz des Fensters in der Datei
		 * 
		 * @var opacity Transparenz des Fenster. Wert von 1.0 (sichtbar) bis 0.0 (unsichtbar)
		 */

		private static double opacity = 0.7;

		/// <summary>
		/// Transparenz des Fenster. Wert zwischen 1.0 (sichtbar) und 0.0 (unsichtbar)
		/// </summary>
		public static double Opacity 
		{
			get {
				return opacity;
			}
			set {
				opacity = value;
			}
		}
		#endregion
		#region private static int posX;

		private static int posX = 400;

		public static int PosX 
		{
			get {
				return posX;
			}
			set {
				posX = value;
			}
		}
		#endregion
		#region private static int posY;

		private static int posY = 200;

		public static int PosY 
		{
			get {
				return posY;
			}
			set {
				posY = value;
			}
		}
		#endregion

		#region private static bool alwaysOnTop;

		private static bool alwaysOnTop = false;

		public static bool AlwaysOnTop 
		{
			get {
				return alwaysOnTop;
			}
			set {
				alwaysOnTop = value;
			}
		}
		#endregion

		#region private static bool clickThrough;

		private static bool clickThrough = false;
		public static bool ClickThrough 
		{
			get {
				return clickThrough;
			}
			set {
				clickThrough = value;
			}
		}
		#endregion

		#region private static bool locked;

		private static bool locked = false;
		public static bool Locked 
		{
			get {
				return locked;
			}
			set {
				locked = value;
			}
		}
		#endregion

		#region private static bool visible;

		private static bool visible = true;

		public static bool Visible 
		{
			get {
				return visible;
			}
			set {
				visible = value;
			}
		}
		#endregion

		#region private static bool autostart;

		private static bool autostart = false;
		public static bool Autostart 
		{
			get {
				return autostart;
			}
			set {
				autostart = value;
			}
		}
		#endregion

		#region private static bool enableFavs;

		private static bool enableFavs = false;

		public static bool EnableFavs 
		{
			get {
				return enableFavs;
			}
			set {
				enableFavs = value;
			}
		}
		#endregion

		#region private static String favorites;

		private static String favorites = "";

		public static String Favorites 
		{
			get {
				return favorites;
			}
			set {
				favorites = value;
			}
		}
		#endregion

		#region private static String browser;

		private static String browser = "";

		public static String Browser 
		{
			get {
				return browser;
			}
			set {
				browser = value;
			}
		}
		#endregion

		#region private static String nickname;

		private static String nickname = "";

		public static String Nickname 
		{
			get {
				return nickname;
			}
			set {
				nickname = value;
			}
		}
		#endregion

		#region private static String pwhash;

		private static String pwhash = "";
		
		public static String PWHash 
		{
			get {
				return pwhash;
			}
			set {
				pwhash = value;
			}
		}


		#endregion

		#region public static void LoadConfig()

		/**
		 * Liest die Konfigurationsdatei aus.
		 */

		public static void LoadConfig() 
		{
			// A missing file is written from the current values and nothing is read; an existing
			// one is parsed.
			if (!File.Exists(filename)) {
				SaveConfigFile();
			} else {
				ReadConfigFromFile();
			}
		}

		#endregion

		#region public static void SaveConfigFile()

		/**
		 * Speichert die Konfiguration in der Datei UserConfig.xml 
		 */

		public static void SaveConfigFile() {
			try {
				// FileMode.Create replaces any existing file from the start.
				FileStream fs = File.Open(filename, FileMode.Create);
				StreamWriter sw = new StreamWriter(fs);

				sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
				sw.WriteLine("<UserConfig>");
				// Opacity is stored as a whole percent, truncated: 0.5 is written as 50 and read
				// back as 0.5, while any fraction of a percent is dropped.
				sw.WriteLine("\t<Opacity>" + (int)(opacity * 100) + "</Opacity>");
				sw.WriteLine("\t<Position>");
				sw.WriteLine("\t\t<X>" + posX + "</X>");
				sw.WriteLine("\t\t<Y>" + posY + "</Y>");
				sw.WriteLine("\t</Position>");
				// Bools are written as True or False, which Convert.ToBoolean reads back.
				sw.WriteLine("\t<AlwaysOnTop>" + alwaysOnTop + "</AlwaysOnTop>");
				sw.WriteLine("\t<ClickThrough>"  + clickThrough + "</ClickThrough>");
				sw.WriteLine("\t<Locked>" + locked + "</Locked>");
				sw.WriteLine("\t<Visible>" + visible + "</Visible>");
				sw.WriteLine("\t<Autostart>" + autostart + "</Autostart>");
				sw.WriteLine("\t<EnableFavs>" + enableFavs + "</EnableFavs>");
				sw.WriteLine("\t<Favorites>" + favorites+ "</Favorites>");
				// Escaped so a path with & or < keeps the file readable; loading reads it back as text.
				sw.WriteLine("\t<Browser>" + System.Security.SecurityElement.Escape(browser)+ "</Browser>");
				// URL-encoding keeps the nickname from breaking the XML: a space becomes + and &
				// becomes %26, and loading reverses it with UrlDecode.
				sw.WriteLine("\t<Nickname>" + HttpUtility.UrlEncode(nickname) + "</Nickname>");
				sw.WriteLine("\t<PWHash>" + pwhash + "</PWHash>");
				sw.WriteLine("</UserConfig>");
				
				sw.Close();
				fs.Close();
			} catch (Exception e) {
				Console.WriteLine("Could not save UserConfig.xml: " + e.Message);
			}		
			
		}

		#endregion

		#region private static void ReadConfigFromFile()

		/**
		 * Liest die Konfiguration mittels XmlParser aus der Konfigurationsdatei UserConfig.xml aus.
		 */
		private static void ReadConfigFromFile() {
			try{
				XmlDocument doc = new XmlDocument();
				doc.Load(filename);
			
				// Uses the first UserConfig element; if there is none, the next step throws and
				// the catch below reports it, leaving every setting unchanged.
				XmlNodeList childNodes = doc.GetElementsByTagName("UserConfig");
				childNodes = childNodes[0].ChildNodes;
				
				// Elements are matched by name one at a time: unknown names are ignored, absent
				// ones keep their current value, and a repeated one overwrites the earlier value.
				// A conversion error stops the loop, but settings already read stay applied.
				foreach(XmlNode node in childNodes) {
					
					if (node.Name.Equals("Opacity")) {
						// Turns the stored percent back into a fraction, so 70 becomes 0.7.
						opacity = Convert.ToDouble(node.InnerText) / 100;
					}
					
					if (node.Name.Equals("Position")) {
						foreach(XmlNode posNode in node.ChildNodes) {	
							if (posNode.Name.Equals("X")) {
								posX = Convert.ToInt32(posNode.InnerText);
							}
				
							if (posNode.Name.Equals("Y")) {
								posY = Convert.ToInt32(posNode.InnerText);
							}
						}
					}

					if (node.Name.Equals("AlwaysOnTop")) {
						alwaysOnTop = Convert.ToBoolean(node.InnerText);
					}
	
					if (node.Name.Equals("ClickThrough")) {
						clickThrough = Convert.ToBoolean(node.InnerText);
					}

					if (node.Name.Equals("Locked")) {
						locked = Convert.ToBoolean(node.InnerText);
					}

					if (node.Name.Equals("Visible")) {
						visible = Convert.ToBoolean(node.InnerText);
					}

					if (node.Name.Equals("Autostart")) {
						autostart = Convert.ToBoolean(node.InnerText);
					}
					
					if (node.Name.Equals("EnableFavs")) {
						enableFavs = Convert.ToBoolean(node.InnerText);
					}
					
					if (node.Name.Equals("Favorites")) {
						favorites = node.InnerText;
					}
					
					if (node.Name.Equals("Browser")) {
						browser = node.InnerText;
					}
					
					if (node.Name.Equals("Nickname")) {
						nickname = HttpUtility.UrlDecode(node.InnerText);
					}
					
					if (node.Name.Equals("PWHash")) {
						pwhash = node.InnerText;
					}
				}
			} catch (Exception e)
			{ 
				Console.WriteLine("Could not load UserConfig.xml: " + e.Message);
			}
		}
		#endregion

		#region generates MD5 hash from string
		
		/// <summary>
		/// Returns the MD5 of the string's bytes as lowercase hex; the bytes come from the encoding
		/// named by BaseConfig.Encoding, so non-ASCII input hashes differently under another
		/// encoding.
		/// </summary>
		public static string getMD5Hash(String toEncode) {
			MD5 md5 = new MD5CryptoServiceProvider();
			Encoding enc = Encoding.GetEncoding(BaseConfig.Encoding);
			byte[] code = md5.ComputeHash(enc.GetBytes(toEncode));
			return byteToString(code);
		}
		
		private static String byteToString(byte[] bytearray) {
			String result = "";
			foreach (byte b in bytearray)
			{
				// Pads single-digit bytes so every byte gives exactly two characters: 10 gives 0a
				// and 171 gives ab, so a 16-byte MD5 becomes 32 characters.
				if (b < 16) 
				{       
					result += "0"+ b.ToString("x");
				} else
				{
					result += b.ToString("x");
				}
			} 
			return result;
		}
		#endregion

		#region check favorites
		
		/// <summary>
		/// Returns true when every character is a digit or a comma, so "12,5" passes and "12;5"
		/// fails; an empty string passes, comma placement is not checked, and null throws on
		/// Length.
		/// </summary>
		public static bool CheckFavorites(string favorites) 
		{
			String lookup = "0123456789,";
			bool correct = true;
			
			for (int i = 0; i < favorites.Length; i++)
			{
				if (lookup.IndexOf(favorites[i]) == -1) {
					correct = false;
				}
			}
			
			return correct;
		}
		
		#endregion		
		
	}
	
}
