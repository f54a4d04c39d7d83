using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace LiveBB
{
	public class Util
	{
		/// <summary>
		/// The colour of a string such as "#1F3A5F".
		/// </summary>
		public static Gdk.Color GetGdkColor(string color)
		{
			Gdk.Color gdkColor = new Gdk.Color();
			Gdk.Color.Parse(color, ref gdkColor);
			return gdkColor;
		}

		/// <summary>
		/// Reads the file's root element into the static fields of type, as SetFields does; a
		/// failure is only logged.
		/// </summary>
		public static void LoadFields(Type type, String filename)
		{
			try {
				XmlDocument doc = new XmlDocument();
				doc.Load(filename);
				SetFields(type, doc.DocumentElement);
			} catch (Exception e) {
				Console.WriteLine("Could not load " + Path.GetFileName(filename) + ": " + e.Message);
			}
		}

		/// <summary>
		/// Each child element of parent sets the public static field of type that has its name,
		/// converted to the field's type. Unknown elements are ignored, and missing ones keep their
		/// current values.
		/// </summary>
		public static void SetFields(Type type, XmlNode parent)
		{
			foreach (XmlNode node in parent.ChildNodes) {
				FieldInfo field = type.GetField(node.Name, BindingFlags.Public | BindingFlags.Static);
				if (field != null) {
					field.SetValue(null, Convert.ChangeType(node.InnerText, field.FieldType));
				}
			}
		}
	}
}
