/*
 * Holds the interface's texts in public static fields that LoadTexts fills from an XML file
 * through Util.LoadFields; an unreadable file is only logged and leaves the fields as they were.
 */
using System;
using System.IO;

namespace LiveBB
{
	/// <summary>
	/// The texts of the interface, read from Config/Texts.xml; one element a text.
	/// </summary>
	public class Texts
	{
		private static String filename = "Config" + Path.DirectorySeparatorChar + "Texts.xml";

		/// <summary>
		/// Each field is set by the child element of the same name, so a missing element leaves its
		/// field null.
		/// </summary>
		public static String RequestData, MenuVisible, MenuAlwaysOnTop, MenuLocked, MenuPreferences,
			MenuAbout, MenuExit, ErrorMissingData, ErrorLogin, ErrorConnection, ErrorAnswer,
			NewPosts, NewThreads, LastVisit, FavPosts, FavThreads, NewPM, PreferencesTitle,
			PreferencesNickname, PreferencesPassword, PreferencesPasswordHash, Favorites,
			PreferencesBrowser, PreferencesOK, PreferencesFavoritesTooltip,
			PreferencesBrowserTooltip, PreferencesErrorFavorites;

		public static void LoadTexts()
		{
			Util.LoadFields(typeof(Texts), filename);
		}
	}
}
