// The widget used as a user uses it, under Xvfb with trayer: clicks and drags are real pointer events
// from xdotool.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Gtk;
using NUnit.Framework;

namespace LiveBB.Tests
{
	[TestFixture]
	public class GuiTests
	{
		MainWindow window;
		string browserLog;

		[TestFixtureSetUp]
		public void StartWidget()
		{
			UserConfig.Nickname = Setup.Nickname;
			UserConfig.PWHash = Setup.Hash;
			UserConfig.EnableFavs = true;
			UserConfig.Favorites = "1";
			UserConfig.Locked = false;
			// A browser that records its arguments.
			browserLog = Path.Combine(Setup.Dir, "browser.log");
			UserConfig.Browser = Path.Combine(Setup.Dir, "browser");
			// The script appends its arguments to the log, so BrowserGot can find the address it
			// was given.
			File.WriteAllText(UserConfig.Browser, "#!/bin/sh\necho \"$@\" >> " + browserLog + "\n");
			// Without the execute bit the widget could not start the script.
			Process.Start("chmod", "+x " + UserConfig.Browser).WaitForExit();
			// The constructor runs the main loop, so a timeout queued before it takes the window
			// and ends that loop; the tests then run the loop themselves.
			GLib.Timeout.Add(100, () => {
				window = (MainWindow) Find<MainWindow>(Gtk.Window.ListToplevels())[0];
				Gtk.Application.Quit();
				return false;
			});
			// This blocks in the main loop until the queued timeout quits it.
			new MainWindow();
		}

		/// <summary>
		/// The search is depth-first in child order, so index lookups such as [1] for the PM icon
		/// depend on the layout.
		/// </summary>
		static List<Widget> Find<T>(IEnumerable<Widget> widgets)
		{
			List<Widget> found = new List<Widget>();
			foreach (Widget widget in widgets) {
				if (widget is T) found.Add(widget);
				if (widget is Container) found.AddRange(Find<T>(((Container) widget).Children));
			}
			return found;
		}

		static string Texts(Widget top)
		{
			string texts = "";
			// Label texts are joined with "|", so a pattern like "|3\n2\n" has to start at a label
			// boundary.
			foreach (Label label in Find<Label>(new Widget[] { top })) texts += label.Text + "|";
			return texts;
		}

		/// <summary>
		/// The tests run on the GTK thread, so nothing redraws or answers until pending events are
		/// run here. The final check makes a timeout return false.
		/// </summary>
		static bool Pump(Func<bool> done, int seconds = 10)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!done() && DateTime.Now < end) {
				while (Gtk.Application.EventsPending()) Gtk.Application.RunIteration();
				Thread.Sleep(20);
			}
			return done();
		}

		static void XDoTool(string args)
		{
			Process.Start("xdotool", args).WaitForExit();
		}

		/// <summary>Moves the pointer to the middle of widget and sends xdotool's actions.</summary>
		static void PointAt(Widget widget, string actions)
		{
			int x, y, inX, inY;
			widget.Toplevel.GdkWindow.GetOrigin(out x, out y);
			// Screen point is the toplevel's origin plus the widget's centre in toplevel
			// coordinates.
			widget.TranslateCoordinates(widget.Toplevel, widget.Allocation.Width / 2, widget.Allocation.Height / 2, out inX, out inY);
			XDoTool("mousemove " + (x + inX) + " " + (y + inY) + " " + actions);
		}

		static Plug TrayIconNamed(string name)
		{
			return (Plug) Find<Egg.TrayIcon>(Gtk.Window.ListToplevels()).Find(icon => ((Plug) icon).Title == name);
		}

		bool BrowserGot(string address)
		{
			return File.Exists(browserLog) && File.ReadAllText(browserLog).Contains(address);
		}

		[Test]
		public void StartShowsTheCountsAndTheTrayIcon()
		{
			Assert.IsTrue(Pump(() => Texts(window).Contains("|3\n2\n")), Texts(window));
			StringAssert.Contains("LiveBB: tester & co|", Texts(window));
			StringAssert.Contains(LiveBB.Texts.FavThreads, Texts(window));
			StringAssert.EndsWith("|1|", Texts(window));	// the PM count
			Assert.IsTrue(Find<Gtk.Image>(new Widget[] { window })[1].Visible);	// the PM icon
			Assert.IsTrue(Pump(() => TrayIconNamed(BaseConfig.Title).IsEmbedded));
		}

		[Test]
		public void NewPMShowsThePopupAtTheNextRefresh()
		{
			// The count has to drop to zero first for the next rise to count as a new PM. The
			// finally restores the single PM other tests expect.
			Setup.WriteForum("");	// the count drops to zero, then rises again
			try {
				window.refreshData();
				Assert.IsTrue(Pump(() => !Find<Gtk.Image>(new Widget[] { window })[1].Visible));
				// Dialogs that already exist are remembered, so an earlier popup cannot satisfy
				// the wait.
				List<Widget> before = Find<NewPMDialog>(Gtk.Window.ListToplevels());
				Setup.WriteForum("<PM/>");
				window.refreshData();
				Assert.IsTrue(Pump(() => Find<NewPMDialog>(Gtk.Window.ListToplevels()).Exists(dialog => !before.Contains(dialog))));
				StringAssert.EndsWith("|1|", Texts(window));
				Gtk.Window popup = (Gtk.Window) Find<NewPMDialog>(Gtk.Window.ListToplevels()).Find(dialog => !before.Contains(dialog));
				int x, y, width, height;
				popup.GdkWindow.GetOrigin(out x, out y);
				popup.GetSize(out width, out height);
				Assert.AreEqual(popup.Screen.Width, x + width);	// in the bottom-right corner
				Assert.AreEqual(popup.Screen.Height, y + height);
			} finally {
				Setup.WriteForum("<PM/>");
			}
		}

		[Test]
		public void TitleOpensTheForumInTheBrowserAndStays()
		{
			// A click on the title must not count as a drag, so the saved position must stay the
			// same.
			int x = UserConfig.PosX;
			PointAt(Find<EventBox>(new Widget[] { window })[0], "click 1");
			Assert.IsTrue(Pump(() => BrowserGot(BaseConfig.Link)));
			Assert.AreEqual(x, UserConfig.PosX);
		}

		[Test]
		public void DragMovesAndSavesUnlessLocked()
		{
			int x, y;
			window.GdkWindow.GetOrigin(out x, out y);
			// Pressing at (200, 40) inside the window and moving by (40, 20) should save origin +
			// (40, 20).
			XDoTool("mousemove " + (x + 200) + " " + (y + 40) + " mousedown 1 mousemove_relative 40 20 mouseup 1");
			Assert.IsTrue(Pump(() => UserConfig.PosX == x + 40 && UserConfig.PosY == y + 20));
			StringAssert.Contains("<X>" + (x + 40) + "</X>", File.ReadAllText("Config/UserConfig.xml"));
			UserConfig.Locked = true;
			try {
				XDoTool("mousedown 1 mousemove_relative 40 20 mouseup 1");
				// The pointer is still held in place from the first drag. Here a one-second Pump
				// returning false means the position stayed put.
				Assert.IsFalse(Pump(() => UserConfig.PosX != x + 40, 1));
			} finally {
				UserConfig.Locked = false;
			}
		}

		[Test]
		public void TrayMenuTogglesAndSavesLocked()
		{
			Plug trayIcon = TrayIconNamed(BaseConfig.Title);
			Assert.IsTrue(Pump(() => trayIcon.IsEmbedded));
			PointAt(trayIcon, "click 3");
			Assert.IsTrue(Pump(() => Find<Menu>(Gtk.Window.ListToplevels()).Exists(menu => menu.Visible)));
			Menu popup = (Menu) Find<Menu>(Gtk.Window.ListToplevels()).Find(menu => menu.Visible);
			foreach (Widget item in popup.Children) {
				// The item is matched by its label, so this relies on Texts already being loaded.
				if (item is CheckMenuItem && ((Label) ((Bin) item).Child).Text == LiveBB.Texts.MenuLocked) {
					((MenuItem) item).Activate();
				}
			}
			popup.Popdown();
			Assert.IsTrue(UserConfig.Locked);
			StringAssert.Contains("<Locked>True</Locked>", File.ReadAllText("Config/UserConfig.xml"));
			UserConfig.Locked = false;
		}

		[Test]
		public void PreferencesStoreThePasswordHashAndRefuseBadFavorites()
		{
			// Clearing the hash first means the checks below show that the password dialog set it.
			UserConfig.PWHash = "";
			UserConfig.SaveConfigFile();
			PreferencesWindow preferences = new PreferencesWindow(window);
			List<Widget> entries = Find<Entry>(new Widget[] { preferences });	// nickname, hash, favorites, browser
			List<Widget> buttons = Find<Button>(new Widget[] { preferences });	// password, favorites, OK
			((Button) buttons[0]).Click();
			PasswordDialog prompt = (PasswordDialog) Find<PasswordDialog>(Gtk.Window.ListToplevels())[0];
			Entry password = (Entry) Find<Entry>(new Widget[] { prompt })[0];
			password.Text = "secret";
			PointAt(password, "click 1 key Return");
			Assert.IsTrue(Pump(() => ((Entry) entries[1]).Text == Setup.Hash));

			// The error dialog runs a loop of its own; a timeout closes it.
			((Entry) entries[2]).Text = "1;a";
			// Click blocks in the error dialog's own loop, so the timeout closing it has to be
			// queued beforehand.
			GLib.Timeout.Add(500, () => {
				((Dialog) Find<MessageDialog>(Gtk.Window.ListToplevels()).Find(dialog => dialog.Visible)).Respond(ResponseType.Close);
				return false;
			});
			((Button) buttons[2]).Click();
			// A refused favorites value saves nothing, so the new hash must not be in the file
			// yet.
			StringAssert.DoesNotContain(Setup.Hash, File.ReadAllText("Config/UserConfig.xml"));

			((Entry) entries[2]).Text = "1,2";
			((Button) buttons[2]).Click();
			string saved = File.ReadAllText("Config/UserConfig.xml");
			StringAssert.Contains("<PWHash>" + Setup.Hash + "</PWHash>", saved);
			StringAssert.Contains("<Favorites>1,2</Favorites>", saved);
			Assert.IsTrue(Pump(() => Texts(window).Contains("\n3\n2|")), Texts(window));
		}

		[Test]
		public void AboutLinkOpensTheBrowser()
		{
			AboutDialog about = new AboutDialog();
			PointAt(Find<EventBox>(new Widget[] { about })[0], "click 1");
			Assert.IsTrue(Pump(() => BrowserGot("http://bulletin-desktop.example")));
			about.Destroy();
		}

		[Test]
		public void TrayIconDocksAndOpensItsMenuOnRightClick()
		{
			Menu menu = new Menu();
			menu.Add(new MenuItem("Item"));
			menu.ShowAll();
			new LiveBB.TrayIcon(BaseConfig.ImagePath + "icon.png", "Test icon").ContextMenu = menu;
			Plug trayIcon = TrayIconNamed("Test icon");
			bool embedded = false;
			trayIcon.Embedded += delegate { embedded = true; };
			Assert.IsTrue(Pump(() => embedded));
			PointAt(trayIcon, "click 3");
			Assert.IsTrue(Pump(() => menu.Visible));
			menu.Popdown();
		}
	}
}
