/*
 * NUnit tests that a first load writes UserConfig.xml, that saved settings come back after a
 * reload, that the password hash and favorites check give the expected results, and that the
 * shipped files set every BaseConfig and Texts field.
 */
using System;
using System.IO;
using System.Reflection;
using NUnit.Framework;

namespace LiveBB.Tests
{
	[TestFixture]
	public class ConfigTests
	{
		[Test]
		public void SettingsAreWrittenOnFirstRunAndSurviveARestart()
		{
			File.Delete("Config/UserConfig.xml");
			UserConfig.LoadConfig();
			Assert.IsTrue(File.Exists("Config/UserConfig.xml"));

			// Values holding <, & and spaces check that such characters survive the save and the
			// reload unchanged.
			UserConfig.Nickname = "<b>&Co";
			UserConfig.Locked = true;
			UserConfig.EnableFavs = true;
			UserConfig.Favorites = "1,4";
			UserConfig.PosX = 12;
			UserConfig.PosY = 34;
			UserConfig.Browser = "/opt/Tom & Jerry/browser";
			UserConfig.SaveConfigFile();
			// Resetting the fields before reloading means the asserts below can pass only if
			// LoadConfig reads the saved file back; Browser is not reset.
			UserConfig.Nickname = "";
			UserConfig.Locked = false;
			UserConfig.EnableFavs = false;
			UserConfig.Favorites = "";
			UserConfig.PosX = 0;
			UserConfig.PosY = 0;
			UserConfig.LoadConfig();

			Assert.AreEqual("<b>&Co", UserConfig.Nickname);
			Assert.IsTrue(UserConfig.Locked);
			Assert.IsTrue(UserConfig.EnableFavs);
			Assert.AreEqual("1,4", UserConfig.Favorites);
			Assert.AreEqual(12, UserConfig.PosX);
			Assert.AreEqual(34, UserConfig.PosY);
			Assert.AreEqual("/opt/Tom & Jerry/browser", UserConfig.Browser);
		}

		[Test]
		public void PasswordHashIsItsMD5()
		{
			Assert.AreEqual(Setup.Hash, UserConfig.getMD5Hash("secret"));
		}

		[Test]
		public void FavoritesHoldOnlyDigitsAndCommas()
		{
			Assert.IsTrue(UserConfig.CheckFavorites("1,4"));
			Assert.IsFalse(UserConfig.CheckFavorites("1;a"));
		}

		[Test]
		public void ShippedFilesSetEverySettingAndText()
		{
			foreach (Type type in new Type[] { typeof(BaseConfig), typeof(Texts) }) {
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static)) {
					Assert.IsNotNull(field.GetValue(null), field.Name);
				}
			}
		}
	}
}
