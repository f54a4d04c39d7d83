/*
 * NUnit tests of LiveRequest.RequestData against the forum at BaseConfig.RequestUrl, checking the
 * counts it puts into LiveData and the error texts it sets for a refused login and an unreachable
 * forum.
 */
using NUnit.Framework;

namespace LiveBB.Tests
{
	[TestFixture]
	public class LiveRequestTests
	{
		[Test]
		public void CountsOfAUserWithFavorites()
		{
			UserConfig.EnableFavs = true;
			UserConfig.Favorites = "1";
			LiveRequest.RequestData(Setup.Nickname, Setup.Hash);
			Assert.AreEqual("", LiveData.ErrorMsg);
			// These totals depend on the forum's data; with Favorites "1", only board 1 adds to
			// the favourite counts.
			Assert.AreEqual(3, LiveData.CountPosts);
			Assert.AreEqual(2, LiveData.CountThreads);
			Assert.AreEqual(2, LiveData.CountFavPosts);
			Assert.AreEqual(1, LiveData.CountFavThreads);
			Assert.AreEqual(1, LiveData.CountPMS);
			StringAssert.EndsWith("m", LiveData.Timespan);
		}

		[Test]
		public void RefusedLoginShowsItsTextUntilAGoodAnswer()
		{
			LiveRequest.RequestData(Setup.Nickname, "0123");
			Assert.AreEqual(Texts.ErrorLogin, LiveData.ErrorMsg);
			LiveRequest.RequestData(Setup.Nickname, Setup.Hash);
			Assert.AreEqual("", LiveData.ErrorMsg);
		}

		[Test]
		public void StoppedForumShowsItsText()
		{
			string url = BaseConfig.RequestUrl;
			try {
				// The test expects nothing to listen on this port, so the request fails.
				BaseConfig.RequestUrl = "http://127.0.0.1:8091/livebb";
				LiveRequest.RequestData(Setup.Nickname, Setup.Hash);
				Assert.AreEqual(Texts.ErrorConnection, LiveData.ErrorMsg);
			} finally {
				BaseConfig.RequestUrl = url;
			}
		}
	}
}
