// Stand-in for the bulletin board's server, which can't be had here. It answers LiveBB's request
// (LiveRequest) on 127.0.0.1 with counts computed from its data file, read anew on every request:
//   mono ForumStub.exe PORT [DATAFILE]   (DATAFILE defaults to stubs/forum.xml)
using System;
using System.Net;
using System.Text;
using System.Xml;

class ForumStub
{
	static void Main(string[] args)
	{
		string file = args.Length > 1 ? args[1] : "stubs/forum.xml";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
		listener.Start();
		while (true) {
			HttpListenerContext context = listener.GetContext();
			try {
				Answer(context, file);
			} catch (Exception e) {
				Console.WriteLine("Could not answer: " + e.Message);
				context.Response.StatusCode = 500;
			}
			context.Response.Close();
		}
	}

	// A wrong nickname or hash is refused with 403; otherwise the counts of what is newer than
	// the user's last visit, within the boards of "favorites" too, and of unread messages.
	static void Answer(HttpListenerContext context, string file)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(file);
		XmlElement user = null;
		foreach (XmlElement u in doc.GetElementsByTagName("User")) {
			if (u.GetAttribute("nickname") == context.Request.QueryString["nickname"]
			    && u.GetAttribute("pwhash") == context.Request.QueryString["pwhash"]) {
				user = u;
			}
		}
		if (user == null) {
			context.Response.StatusCode = 403;
			return;
		}
		DateTime lastVisit = DateTime.Parse(user.GetAttribute("lastvisit"));
		string favorites = "," + context.Request.QueryString["favorites"] + ",";
		int posts = 0, threads = 0, favPosts = 0, favThreads = 0, pms = 0;
		foreach (XmlElement thread in doc.GetElementsByTagName("Thread")) {
			bool favorite = favorites.Contains("," + ((XmlElement) thread.ParentNode).GetAttribute("id") + ",");
			if (DateTime.Parse(thread.GetAttribute("time")) > lastVisit) {
				threads++;
				if (favorite) favThreads++;
			}
			foreach (XmlElement post in thread.GetElementsByTagName("Post")) {
				if (DateTime.Parse(post.GetAttribute("time")) > lastVisit) {
					posts++;
					if (favorite) favPosts++;
				}
			}
		}
		foreach (XmlElement pm in user.GetElementsByTagName("PM")) {
			if (pm.GetAttribute("read") != "true") pms++;
		}
		TimeSpan since = DateTime.Now - lastVisit;
		string answer = "<LiveData><CountPosts>" + posts + "</CountPosts><CountThreads>" + threads
			+ "</CountThreads><CountFavPosts>" + favPosts + "</CountFavPosts><CountFavThreads>" + favThreads
			+ "</CountFavThreads><CountPMS>" + pms + "</CountPMS><Timespan>"
			+ String.Format("{0}d {1}h {2}m", since.Days, since.Hours, since.Minutes) + "</Timespan></LiveData>";
		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		context.Response.ContentType = "text/xml; charset=utf-8";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
	}
}
