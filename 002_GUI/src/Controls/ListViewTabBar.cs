/*
 * List item that hosts one TouchTabBar filling its client area, with a default height of 60
 * pixels; vibration and skin settings given to the item are passed on to the embedded bar.
 */
using Renderer.Controls;
using System.Drawing;

namespace Renderer.Controls
{
	public class ListViewTabBar : ListViewItem
	{
		public TouchTabBar TabBar;

		public ListViewTabBar() : base()
		{
			this.Bounds = new Rectangle(0, 0, 0, 60);
			
			TabBar = new TouchTabBar();
            TabBar.Margin = new Margin(0);
			this.Controls.Add(TabBar);
		}

		
		public override WindowsMobile.Led.Vibration Vibrator
		{
			get
			{
				return base.Vibrator;
			}
			set
			{
				base.Vibrator = value;
				TabBar.Vibrator = value;
			}
		}

		protected override void OnLayout()
		{
			base.OnLayout();
			TabBar.Bounds = this.ClientBounds;
		}

		public TouchTabBarSkin Skin
		{
			get
			{
				return skin;
			}
			set
			{
				if (skin != value)
				{
					skin = value;
					ApplySkin();
				}
			}
		}
		TouchTabBarSkin skin;

		protected override void ApplySkin()
		{
			base.ApplySkin();
			// Lets the skin adjust the item's bounds; Skin must already be set, which SetSkinInfo
			// does before this runs.
			Bounds = Skin.RefreshBounds(Bounds, true);
		}

		public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
		{
			skinName = SkinName;
			SkinContainer = Container;

			// The item and its embedded bar resolve the same skin name from the same container.
			Skin = (TouchTabBarSkin)SkinContainer.Skin(skinName);
			TabBar.SetSkinInfo(SkinContainer, skinName);
		}
	}
}
