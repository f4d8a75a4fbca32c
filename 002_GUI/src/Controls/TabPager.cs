/*
 * Shows several list-view pages, with a tab bar docked at the bottom and a page transition area
 * filling the space above it. Each page is a ListView wrapped in a PageDescriptor stored as its
 * tab's tag. A hidden menu holds one entry per tab, and tapping the bar toggles it for jumping
 * between pages. A tab change puts the selected page's control into the transition area, while
 * OnTransition runs animated switches through begin, progress and end states and raises
 * PageLoading. Skin and vibration settings are passed down to the bar, the menu and the pages.
 */
using System;
using System.Collections.Generic;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using System.Drawing;
using Renderer.Animations;
using Renderer.Controls.Base;
using WindowsMobile.Led;

namespace Renderer.Controls
{
	public class TabPager : EventControl, IScrollEventBehavior, ISkinned<TabPagerSkin>
	{
		public TabPager()
		{
			this.controls = new ControlCollection(this);

			bar = new TouchTabBar();
			pageTransition = new PageTransition();

			controls.Add(bar);
			controls.Add(pageTransition);

			pageTransition.Mode = PageTransitionMode.FadeSrc;

			bar.TabChanged += new EventHandler(OnHeaderPageChanged);


			menu = new Menu();
			menu.MenuPosition = MenuPosition.TopRight;
			menu.Visible = false;
			bar.Click += new EventHandler(bar_Click);
		}

		void bar_Click(object sender, EventArgs e)
		{
			if (menu.Visible)
				menu.Hide(TransitionMode.Hide | TransitionMode.SwipeDown | TransitionMode.Fade);
			else
			{
				menu.Show(bar);
				// Highlights the entry at the tab's index, which relies on AddPage adding menu
				// items in tab order.
				menu.SelectedItem = menu.Items[bar.SelectedTabIndex];
			}
		}

		TouchTabBar bar;
		PageTransition pageTransition;

		protected internal override IList<Control> SubControls
		{
			get { return controls; }
		}

		private ControlCollection controls;

		public ListView SelectedPage 
		{
			// Null while no tab is selected.
			get { return currentPage() != null ? (ListView)(currentPage()).Control : null; }
		}

		public int SelectedPageIndex
		{
			get
			{
				return this.bar.SelectedTabIndex;
			}
			set
			{
				this.bar.SelectedTabIndex = value;
			}
		}

		public ListView Page(int Index)
		{
			// Casts without checks, so Index must name an existing tab.
			return (ListView)((PageDescriptor)this.bar.Tab(Index).Tag).Control;
		}

		public int PagesCount
		{
			get { return bar.TabsCount; }
		}

		protected virtual void OnHeaderPageChanged(object sender, EventArgs e)
		{
			SelectPage(currentPage());
		}

		private PageDescriptor currentPage()
		{
			if (bar.SelectedTab == null) return null;

			return (PageDescriptor)bar.SelectedTab.Tag;
		}

		public virtual void OnTransition(object sender, PageTransitionEventArgs e)
		{
			// Begin stops animations in the current control tree, records its focus and sets both
			// controls; Progress scales e.Progess by 10 into Level; End leaves the current page
			// alone, restores focus if it was held, and repaints.
			IPage oldPage = currentPage();

			switch (e.State)
			{
				case PageTransitionState.Begin:
					// start transition
					pageTransition.IsAnimating = true;
					PrepareControl(oldPage != null ? oldPage.Control : null);
					focusOnTransitionComplete = oldPage != null && oldPage.Control != null && oldPage.Control.HasFocus;

					pageTransition.Mode = this.GetTransitionMode(e.Mode);
					pageTransition.Level = 0;

					pageTransition.TransitionControl = e.TransitionPage.Control;
					pageTransition.CurrentControl = e.Page.Control;

					this.OnPageLoading(oldPage, e.Page);
					break;
				case PageTransitionState.End:
					pageTransition.IsAnimating = false;
					pageTransition.CurrentControl = oldPage != null ? oldPage.Control : null;
					pageTransition.Level = 10000;

					if (focusOnTransitionComplete)
					{
						if (oldPage != null && oldPage.Control != null)
							oldPage.Control.Focus();
					}

					this.Invalidate(InvalidationFlag.Custom | InvalidationFlag.Appearance | InvalidationFlag.Layout);
					break;
				case PageTransitionState.Progress:
					// progress from this to transition page
					pageTransition.Level = e.Progess * 10;
					break;
			}
		}

		private void PrepareControl(Control c)
		{
			// Recurses through all descendants so no nested animation keeps running during the
			// switch.
			if (c == null) return;

			ITransitionBehavior ib = c as ITransitionBehavior;
			if (ib != null)
				ib.StopAnimations();

			if (c.SubControls != null)
			{
				foreach (Control sub in c.SubControls)
					PrepareControl(sub);
			}
		}

		private PageTransitionMode GetTransitionMode(NavigationMode mode)
		{
			// Going back slides both pages right and going forward slides them left, both with
			// fading; any other mode only fades.
			switch (mode)
			{
				case NavigationMode.GoBack:
					return PageTransitionMode.MoveSrcToRight | PageTransitionMode.MoveDstToRight | PageTransitionMode.FadeSrc | PageTransitionMode.FadeDst;
				case NavigationMode.GoForward:
					return PageTransitionMode.MoveSrcToLeft | PageTransitionMode.MoveDstToLeft | PageTransitionMode.FadeSrc | PageTransitionMode.FadeDst;
				default :
					return PageTransitionMode.Fade;
			}
		}

		private void SelectPage(IPage page)
		{
			if (page == null)return;

			this.pageTransition.CurrentControl = page.Control;
		}

		protected override void OnLayout()
		{
			// The bar keeps its own height at the bottom edge, and the transition area fills from
			// the top down to the bar.
			bar.Bounds = new Rectangle(0, this.Height - bar.Height, this.Width, bar.Height);
			pageTransition.Bounds = new Rectangle(0, 0, this.Width, this.bar.Top);
			this.menu.Width = this.Width;
			base.OnLayout();
		}

		protected override void OnSizeChanged()
		{
			base.OnSizeChanged();
		}


		public virtual void OnPageLoaded(IPage oldPage, IPage newPage)
		{
			// Focuses the selected page's control before raising PageLoaded.
			Control c = currentPage() != null ? currentPage().Control : null;
			if (c != null) c.Focus();

			if (PageLoaded != null) PageLoaded(this, new PageEventArgs { NewPage = newPage, OldPage = oldPage });
		}

		protected virtual void OnPageLoading(IPage oldPage, IPage newPage)
		{
			if (PageLoading != null) PageLoading(this, new PageEventArgs { NewPage = newPage, OldPage = oldPage });
		}
		public event EventHandler<PageEventArgs> PageLoaded;
		public event EventHandler<PageEventArgs> PageLoading;

		#region IScrollEventBehavior Members

		public void OnScroll(ScrollEventArgs e)
		{
			if (e.Handled == false)
			{
				// A drag to the right longer than the scaled 60 and larger than the vertical
				// movement is handled and cancelled; for example, (10, 10) to (100, 30) gives
				// deltaX 90 and deltaY 20.
				int deltaX = e.Position.X - e.StartPosition.X;
				int deltaAddY = Math.Abs(e.Position.Y - e.StartPosition.Y);
				if ((deltaX > Control.Scale(60)) && (deltaX > deltaAddY))
				{
					e.Handled = true;
					e.Cancel = true;
				}
			}
		}

		public void OnBeginScrollData(BeginScrollEventArgs e)
		{
			e.Handled = true;
		}

		public void OnEndScrollData(EndScrollEventArgs e)
		{
		}

		#endregion
		public WindowsMobile.Led.Vibration Vibrator
		{
			get { return vibrator; }
			// The bar and menu get the value here; page items get it as they are added, through
			// lv_ItemWasAdd.
			set
			{
				vibrator = value;
				this.bar.Vibrator = vibrator;
				this.menu.Vibrator = vibrator;
			}
		}
		public int AddPage(string Name, string PageSkinName, string FillerSkinName)
		{
			PageDescriptor d = new PageDescriptor();

			ListView slv = new ListView();
			slv.Margin = new Margin(0);
			slv.ItemWasAdd += new EventHandler<ItemEventArgs>(lv_ItemWasAdd);
			slv.AlwaysShowScrollbar = true;
			// The background comes from the skin only if one is already set; ApplySkin recolors
			// all pages later.
			if (this.skin != null) slv.Color = this.skin.BackgroundColor;

			d.Control = slv;

			Tab t = 
			this.bar.Add(Name, d);
			// The first page added becomes selected, which raises TabChanged and shows it.
			if (this.currentPage() == null)
			{
				this.bar.SelectedTabIndex = 0;
			}

			MenuItem mi = menu.AddItem(Name, false);
			// Tagging the entry with its tab lets menuitem_Click select it by index.
			mi.Tag = t;
			mi.Click += new EventHandler(menuitem_Click);
			return t.Index;
		}

		void lv_ItemWasAdd(object sender, ItemEventArgs e)
		{
			e.Item.Vibrator = this.Vibrator;
		}

		void menuitem_Click(object sender, EventArgs e)
		{
			this.bar.SelectedTabIndex = ((Tab)((MenuItem)sender).Tag).Index;
		}

		public void Refresh()
		{
			SelectPage(currentPage());
		}

		public void EnsureVisible()
		{
			ListView lv = this.SelectedPage;
			if (lv == null) return;
			ItemBase item = lv.SelectedItem;
			if (item != null) lv.EnsureVisible(item);
		}

		public TabPagerSkin Skin
		{
			get
			{
				// Created on first read when none was set, so the getter never returns null.
				if (this.skin == null)
					this.skin = new TabPagerSkin();
				return this.skin;
			}
			set
			{
				// ApplySkin runs only when a different skin is assigned.
				if ((this.skin != value))
				{
					this.skin = value;
					this.ApplySkin();
				}
			}
		}

		protected virtual void ApplySkin()
		{
			for (int i = 0; i < this.bar.TabsCount; i++)
			{
				ListView lv = (ListView)((PageDescriptor)this.bar.Tab(i).Tag).Control;
				lv.Color = this.skin.BackgroundColor;
			}
			this.TextColor = this.Skin.TextColor;
			this.bar.Skin = this.Skin.TabBarSkin;
			menu.Skin = this.Skin.MenuSkin;
		}

		#region ISkinned Members

		public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
		{
			this.skinName = SkinName;
			this.SkinContainer = Container;
			// Assigning through Skin applies the looked-up skin at once.
			this.Skin = (TabPagerSkin)this.SkinContainer.Skin(this.skinName);
		}

		#endregion
		Menu menu;
		TabPagerSkin skin;
		string skinName;
		UniversalSkinContainer SkinContainer;
		/// <summary>
		/// Set at transition begin from the outgoing control's focus and read at transition end.
		/// </summary>
		bool focusOnTransitionComplete = true;
		public WindowsMobile.Led.Vibration vibrator;
	}
}
