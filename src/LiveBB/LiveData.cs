using System;

namespace LiveBB
{
	/// <summary>
	/// The forum's last answer; ErrorMsg is "" while all is well.
	/// </summary>
	public class LiveData
	{
		public static String ErrorMsg = "";
		public static int CountPMS = 0;
		public static int CountPosts = 0;
		public static int CountThreads = 0;
		public static int CountFavPosts = 0;
		public static int CountFavThreads = 0;
		/// <summary>Time since the last visit, as the forum words it.</summary>
		public static String Timespan = "";
	}
}
