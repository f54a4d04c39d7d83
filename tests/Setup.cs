// What every test needs: the shipped settings and texts, a folder of its own for
// Config/UserConfig.xml, the stand-in forum on a test port with its own data, and GTK.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using NUnit.Framework;

namespace LiveBB.Tests
{
	[SetUpFixture]
	public class Setup
	{
		public const string Nickname = "tester & co";
		public const string Hash = "5ebe2294ecd0e0f08eab7690d2a6ee69";	// MD5 of "secret"
		public static string Dir;
		static string root;
		static Process forum;

		[SetUp]
		public void Start()
		{
			Gtk.Application.Init();
			root = Environment.CurrentDirectory;
			BaseConfig.LoadConfig();
			Texts.LoadTexts();
			BaseConfig.ImagePath = Path.Combine(root, BaseConfig.ImagePath);
			BaseConfig.RequestUrl = "http://127.0.0.1:8090/livebb";
			Dir = Path.Combine(Path.GetTempPath(), "livebb-tests-" + Process.GetCurrentProcess().Id);
			Directory.CreateDirectory(Path.Combine(Dir, "Config"));
			Environment.CurrentDirectory = Dir;
			WriteForum("<PM/>");
			forum = Process.Start("mono", Path.Combine(root, "ForumStub.exe") + " 8090 forum.xml");
			for (int i = 0; i < 100; i++) {
				try {
					new WebClient().DownloadString(BaseConfig.RequestUrl);
				} catch (WebException e) {
					if (e.Response != null) break;	// the forum answers: 403 without a login
				}
				Thread.Sleep(100);
			}
		}

		[TearDown]
		public void Stop()
		{
			forum.Kill();
			Environment.CurrentDirectory = root;
			Directory.Delete(Dir, true);
		}

		/// <summary>
		/// Since the last visit: 3 posts and 2 threads, 2 posts and 1 thread of them on board 1;
		/// 1 read message, and unreadPMs after it (one &lt;PM/&gt; for each unread message).
		/// </summary>
		public static void WriteForum(string unreadPMs)
		{
			File.WriteAllText(Path.Combine(Dir, "forum.xml"), "<Forum><User nickname='tester &amp; co' pwhash='" + Hash
				+ "' lastvisit='2020-01-01T00:00:00'><PM read='true'/>" + unreadPMs + "</User><Board id='1'>"
				+ "<Thread time='2019-06-01T00:00:00'><Post time='2019-06-01T00:00:00'/><Post time='2020-02-01T00:00:00'/></Thread>"
				+ "<Thread time='2020-03-01T00:00:00'><Post time='2020-03-01T00:00:00'/></Thread></Board><Board id='2'>"
				+ "<Thread time='2020-04-01T00:00:00'><Post time='2020-04-01T00:00:00'/></Thread></Board></Forum>");
		}
	}
}
