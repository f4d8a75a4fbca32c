/*
 * Holds a tab pager's skin settings, namely an item height plus nested skins for its tab bar and
 * menu, and reads them from an XML element.
 */
using System;
using System.Collections.Generic;
using Renderer.Controls.Base;
using System.Xml;

namespace Renderer.Controls
{
	public class TabPagerSkin : UniversalSkin, IXMLLoadedSkin
	{
		public TouchTabBarSkin TabBarSkin;
		public ListViewBaseSkin MenuSkin;
		public int ItemHeight = 100;

		public TabPagerSkin()
			: base()
		{
			this.TabBarSkin = new TouchTabBarSkin();
			this.MenuSkin = new ListViewBaseSkin();
		}

		public override bool LoadFromXML(XmlReader reader, string ImagesPath)
		{
			base.LoadFromXML(reader, ImagesPath);

			reader.MoveToElement();

			// Checked before the attributes are walked, because an empty element has no children
			// or end tag to read.
			bool hasClildren = !reader.IsEmptyElement;

			while (reader.MoveToNextAttribute())
			{
				switch (reader.Name.ToLower())
				{
					case "itemheight":
						try
						{
							// A value that fails to convert leaves the default of 100.
							this.ItemHeight = Convert.ToInt32(reader.Value);
						}
						catch
						{

						}
						break;
				}
			}

			if (!hasClildren)
				return true;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
					switch (reader.Name.ToLower())
					{
						case "tabbar":
							// Each child skin first gets this skin's settings through CopyTo and
							// the same container, then reads its own element.
							this.CopyTo(this.TabBarSkin);
							this.TabBarSkin.Container = this.Container;
							this.TabBarSkin.LoadFromXML(reader, ImagesPath);
							break;
						case "menu":
							this.CopyTo(this.MenuSkin);
							this.MenuSkin.Container = this.Container;
							this.MenuSkin.LoadFromXML(reader, ImagesPath);
							break;
					}
				else if (reader.NodeType == XmlNodeType.EndElement)
					return true;
			}

			return true;
		}
	}
}
