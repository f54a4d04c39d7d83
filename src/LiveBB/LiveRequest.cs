using System;
using System.Net;
using System.Web;
using System.Xml;

namespace LiveBB
{
	public class LiveRequest
	{
		/// <summary>
		/// Asks the forum at BaseConfig.RequestUrl for the user's counts and puts its answer into
		/// LiveData. A refused login, an unreachable forum or an unreadable answer sets
		/// LiveData.ErrorMsg instead, and the counts keep their last values.
		/// </summary>
		public static void RequestData(String nickname, String pwhash)
		{
			String url = BaseConfig.RequestUrl + "?nickname=" + HttpUtility.UrlEncode(nickname)
				+ "&pwhash=" + pwhash;
			if (UserConfig.EnableFavs) {
				url += "&favorites=" + UserConfig.Favorites;
			}
			try {
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(new WebClient().DownloadString(url));
				Util.SetFields(typeof(LiveData), doc.DocumentElement);
				LiveData.ErrorMsg = "";
			} catch (WebException e) {
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response != null && response.StatusCode == HttpStatusCode.Forbidden) {
					LiveData.ErrorMsg = Texts.ErrorLogin;
				} else {
					LiveData.ErrorMsg = Texts.ErrorConnection;
				}
			} catch (Exception) {
				LiveData.ErrorMsg = Texts.ErrorAnswer;
			}
		}
	}
}
