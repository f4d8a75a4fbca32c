/*
 * Skin for the touch key panel. After the base skin reads its own settings, this reader collects
 * an image schema for every child element whose name starts with button_. The lowercase key after
 * that prefix indexes Buttons, which TouchKeyPanel uses to texture its buttons.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.ComponentModel;

using Renderer.OGL1Engine;
using Renderer.Images;
using Renderer.Controls;



namespace Renderer.Controls
{
	/// <summary>
	/// Represents image skin for Button.
	/// </summary>
	public class TouchKeyPanelSkin : UniversalSkin, IXMLLoadedSkin
	{
		public Dictionary<string, ImageSchema> Buttons = new Dictionary<string, ImageSchema>();

		public TouchKeyPanelSkin()
		{
		}

		public override bool LoadFromXML(XmlReader reader, String ImagesPath)
		{
			base.LoadFromXML(reader, ImagesPath);
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element &&
				   reader.Name.ToLower().StartsWith("button_"))
				{
					// Substring(7) drops the seven-character prefix, so "Button_Ok" gives the key
					// "ok". A repeated key throws in Add.
					string key = reader.Name.ToLower().Substring(7);
					Buttons.Add(key, new ImageSchema());
					Buttons[key].Container = this.Container;
					Buttons[key].LoadFromXML(reader, ImagesPath);
					// A transparent button background inherits the skin's own background color.
					if (Buttons[key].BackgroundColor == Color.Transparent)
						Buttons[key].BackgroundColor = BackgroundColor;
				}


				if (reader.NodeType == XmlNodeType.EndElement)
				{
					return true;
				}
			}
			return true;
		}
	}
}
