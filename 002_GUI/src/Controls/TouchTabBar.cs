/*
 * Horizontal tab strip: tabs sit side by side, each one bar width wide, and an integer offset
 * decides which tab captions fall inside the bar, wrapping so the last tab is followed by the
 * first. The offset changes through the arrow buttons (one bar width per click), through
 * horizontal drag scrolling, and through SelectedTabIndex; after a drag GoToValidOffset animates
 * to the nearest tab edge and then derives the selected index. CalculateInitialPoistion splits the
 * control into caption area and bar area (barx, bary, barw, barh), which every offset calculation
 * depends on. TouchTabBarSkin loads caption fonts and arrow button skins from XML; a skin with
 * left or right images swaps the text arrows for image buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Renderer.Animations;
using Renderer.Visuals;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using WindowsMobile.Led;
using Animation = Renderer.Animations.Animation;
using System.Xml;
using System.Collections;

namespace Renderer.Controls
{
    using Engine = Renderer.OGL1Engine;

    public class TouchTabBar : NotifyEventControl, IScrollEventBehavior, ISkinned<TouchTabBarSkin>
    {
        private const int MaxLevel = 1000;
        private const int StandardButtonWidth = 80;

        /// <summary>
        /// Child list that OnLayout rebuilds from the arrow buttons and the tab captions currently
        /// inside the bar.
        /// </summary>
        protected Classes.ControlCollection subControls;
        /// <summary>
        /// Tabs in display order; each Tab.Index equals its position here, as set by Add.
        /// </summary>
        protected List<Tab> chunks;
        /// <summary>
        /// Scroll position in pixels along the strip; tab k starts at k*barw, taken modulo
        /// count*barw. Values set through Offset stay within plus or minus count*barw.
        /// </summary>
        protected int offset;
        
        /// <summary>
        /// Snap animation started by GoToValidOffset; aborted when a new drag begins or on Dispose.
        /// </summary>
        private Animation gotoDefaultAnim;
        
        private Button LeftButton;
        private Button RightButton;
        /// <summary>
        /// Image arrow buttons, created only when the skin supplies LeftImage or RightImage; when
        /// present they replace the text buttons in layout.
        /// </summary>
        private ImageButton iLeftButton;
        private ImageButton iRightButton;
        /// <summary>
        /// Text arrow rectangles, recomputed in OnSizeChanged at the two ends of the bar area.
        /// </summary>
        private Rectangle LeftBounds = new Rectangle();
        private Rectangle RightBounds = new Rectangle();
        
        private Rectangle iLeftBounds = new Rectangle();
        private Rectangle iRightBounds = new Rectangle();

        private BkgImageVisual background;
        private StringVisual caption;

        private EventHandler tabChanged;

        /// <summary>
        /// Fixed caption width; 0 makes CaptionWidth fall back to the measured text width.
        /// </summary>
        protected int captionWidth;
        /// <summary>
        /// Bar area inside the control where tab captions scroll, set by CalculateInitialPoistion.
        /// </summary>
        protected int barx, bary, barw, barh;
        /// <summary>
        /// -1 means no tab is selected.
        /// </summary>
        private int currentIndex = -1;
        protected int spacing = 3;

        /// <summary>
        /// True between the begin and end of a horizontal drag this control accepted; offset0 holds
        /// the offset at the start of that drag.
        /// </summary>
        bool scroll;
        int offset0;

    	public UniversalSkinContainer SkinContainer;
    	
        /// <summary>
        /// The text arrow buttons exist from construction on, so ApplySkin can assign their skins
        /// without a null check.
        /// </summary>
        public TouchTabBar()
        {
            subControls = new Classes.ControlCollection(this);
            chunks = new List<Tab>();

            background = new BkgImageVisual();
            caption = new StringVisual {LineMode = Engine.LineMode.WordWrap, Alignment = Engine.Alignment.Near, LineAlignment = Engine.Alignment.Center};
			
            Visuals = new Visual[] {background, caption};
            CreateStandardButtons();

            Width = 4; //hack

            CalculateInitialPoistion();
        }

        /// <summary>
        /// Advances exactly one tab, then selects the tab now at the bar's left edge;
        /// ValidateOffset wraps past the end.
        /// </summary>
        private void RightButton_Click(object sender, EventArgs e)
        {
            Offset += barw;
            SelectedTabIndex = getCurrentIndex();
        }

        private void LeftButton_Click(object sender, EventArgs e)
        {
            Offset -= barw;
            SelectedTabIndex = getCurrentIndex();
        }

        public override void Dispose()
        {
			if (gotoDefaultAnim != null)
			{
				gotoDefaultAnim.Abort();
			}

			base.Dispose();
        }

        #region Properties

        /// <summary>
        /// Setting fires TabChanged before the offset moves, then places the strip on the new tab.
        /// Example: 3 tabs, barw 100, value 1 gives offset 300 + 100 = 400, which layout reduces
        /// modulo 300 to 100, putting tab 1 at the bar's left edge.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return currentIndex; }
            set
            {
                if (currentIndex != value)
                {
                    currentIndex = value;
                    OnChunkChanged();

                    offset = barw * chunks.Count + value * barw;

                    Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        public Tab SelectedTab
        {
            get
            {
                // Null when there are no tabs or nothing is selected.
                if (chunks.Count == 0)
                    return null;

                if (currentIndex == -1)
                    return null;

                return chunks[currentIndex];
            }
        }

        protected internal override IList<Control> SubControls
        {
            get { return subControls; }
        }

        /// <summary>
        /// Values are wrapped by ValidateOffset first; OnOffsetChange runs only when the wrapped
        /// value differs from the current one.
        /// </summary>
        public int Offset
        {
            get { return offset; }
            set
            {
                value = ValidateOffset(value);

                if (value != offset)
                {
                    OnOffsetChange(value);
                }
            }
        }

        public string Text
        {
            get { return caption.Text; }
            set
            {
                caption.Text = value;
            }
        }

        public Engine.Alignment TextAligment
        {
            get { return caption.Alignment; }
            set { caption.Alignment = value; }
        }

        public Engine.Alignment TextLineAligment
        {
            get { return caption.LineAlignment; }
            set { caption.LineAlignment = value; }
        }

        #endregion

        #region Events
        public event EventHandler TabChanged
        {
            add { lock (this) tabChanged += value; }
            remove { lock (this) tabChanged -= value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Appends a tab whose caption Label is excluded from hit testing, so taps and drags reach
        /// the bar; nothing is invalidated here, so the caption appears on the next layout pass.
        /// </summary>
        public Tab Add(string Text, object Tag)
        {
            Tab newTab = new Tab();

            newTab.Text = Text;
            newTab.Tag = Tag;
            newTab.Caption = new Label
            {
                Flags = ControlFlags.DisableHitTest,
                TextColor = textColor,
                Text = newTab.Text,
                Alignment = Engine.Alignment.Center,
                LineAlignment = Engine.Alignment.Center
            };
			if (Skin != null)	newTab.Caption.Font = Skin.Font;

            chunks.Add(newTab);
            newTab.Index = chunks.Count - 1;

            return newTab;
        }

        /// <summary>
        /// Throws for an index outside 0..TabsCount-1.
        /// </summary>
        public Tab Tab(int Index)
        {
            return chunks[Index];
        }

        public int TabsCount
        {
            get { return chunks.Count; }
        }

        public Engine.OGLImage Background
        {
            get { return background.Texture; }
            set
            {
                if (background.Texture != value)
                {
                    background.Texture = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }

        public int CaptionWidth
        {
            get { return captionWidth == 0 ? caption.TextSize.Width : captionWidth; } // hack
            set { captionWidth = value; }
        }

        public int Spacing
        {
            get { return spacing; }
            set
            {
                if (spacing != value)
                {
                    spacing = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates each text arrow button once, wiring clicks to offset stepping and focus changes
        /// to the caption font update.
        /// </summary>
        protected void CreateStandardButtons()
        {
            if (LeftButton == null)
            {
                LeftButton = new Button
                {
                    Bounds = LeftBounds,
                    Text = "<",
                    Color = Color.Black,
                    Vibrator = Vibrator
                };
                LeftButton.Click += LeftButton_Click;
                LeftButton.FocusChanged += FocusChangedLocalHandler;
            }
            if (RightButton == null)
            {
                RightButton = new Button
                {
                    Bounds = RightBounds,
                    Text = ">",
                    Color = Color.Black,
                    Vibrator = Vibrator
                };
                RightButton.Click += RightButton_Click;
                RightButton.FocusChanged += FocusChangedLocalHandler;
            }
        }

        /// <summary>
        /// Splits the control between caption and tab bar by caption.Alignment: Near puts the
        /// caption left and the bar to its right, Far the reverse, Center makes the caption a top
        /// row with the bar below. Example (Near): Width 480, spacing 3, caption width 100 gives
        /// barx 106 and barw 374; an empty caption gives barx 0 and the full width.
        /// </summary>
        protected void CalculateInitialPoistion()
        {
            switch (caption.Alignment)
            {
                case Engine.Alignment.Near:
                    caption.Bounds = new Rectangle(spacing, spacing, CaptionWidth, Height - spacing * 2);
                    barx = caption.Width == 0 ? 0 : caption.Width + spacing * 2;
                    bary = 0;
                    barw = Width - barx;
                    barh = Height;
                    break;

                case Engine.Alignment.Far:
                    caption.Bounds = new Rectangle(Width - spacing - CaptionWidth, spacing, CaptionWidth, Height - spacing * 2);
                    barx = 0;
                    bary = 0;
                    barw = Width - (caption.Width == 0 ? 0 : caption.Width + spacing * 2);
                    barh = Height;
                    break;

                case Engine.Alignment.Center:
                    caption.Bounds = new Rectangle(spacing, spacing, Width - spacing * 2, caption.TextSize.Height);
                    barx = 0;
                    bary = caption.TextSize.Height + spacing * 2;
                    barw = Width;
                    barh = Height - bary;
                    break;
            }
            SelectedTabIndex = SelectedTabIndex; // hack
        }

        /// <summary>
        /// Bar width follows the size, so the offset is rebuilt from the selected index with the
        /// same formula as SelectedTabIndex to keep that tab aligned; the 80-pixel text arrows sit
        /// at the bar's two ends and the image arrows take their bitmap size.
        /// </summary>
        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();

            CalculateInitialPoistion();
            offset = barw * chunks.Count + currentIndex * barw;
            background.Bounds = new Rectangle(0, 0, Width, Height);
            LeftBounds = new Rectangle(barx, bary, StandardButtonWidth, barh);
            RightBounds = new Rectangle(barx + barw - StandardButtonWidth, bary, StandardButtonWidth, barh);
            if (Skin != null && Skin.LeftImage != null)
                iLeftBounds = new Rectangle(barx, bary, Skin.LeftImage.NormalBitmap.Size.Width, Skin.LeftImage.NormalBitmap.Size.Height);
            if (Skin != null && Skin.RightImage != null)
                iRightBounds = new Rectangle(barx + (barw - Skin.RightImage.NormalBitmap.Size.Width), bary, Skin.RightImage.NormalBitmap.Size.Width, Skin.RightImage.NormalBitmap.Size.Height);
            if (LeftButton != null)
                LeftButton.Bounds = LeftBounds;
            if (RightButton != null)
                RightButton.Bounds = RightBounds;
            if (iLeftButton != null)
                iLeftButton.Bounds = iLeftBounds;
            if (iRightButton != null)
                iRightButton.Bounds = iRightBounds;
        }
        #endregion


        /// <summary>
        /// Maps the offset to the tab at the bar's left edge. Example: 3 tabs, barw 100: offset 250
        /// gives m 250 and index 2; offset -50 gives m -50 + 300 = 250, also index 2. Returns -1
        /// when there are no tabs.
        /// </summary>
        private int getCurrentIndex()
        {
            if (chunks.Count == 0)
                return -1;

            if (offset == 0)
                return 0;

            int n = chunks.Count;
            int tw = n * barw;
            int m = offset % (tw);

            // C# % keeps the sign of the dividend, so a negative remainder is shifted into
            // 0..tw-1.
            if (m < 0) m += tw;

            int j = m / barw;

            if (j > n)
                j -= n;
            else
                if (j < 0)
                    j += n;

            return j;
        }

        /// <summary>
        /// Wraps into -n..n with n = tabs × barw. Example: 3 tabs, barw 100: 450 becomes 150 and
        /// -350 becomes -50; with no tabs or a zero barw the result is 0.
        /// </summary>
        private int ValidateOffset(int offset)
        {
            int n = chunks.Count * barw;
            if (n == 0)
                return 0;

            while (offset > n) offset -= n;
            while (offset < -n) offset += n;

            return offset;
        }

        /// <summary>
        /// Raises TabChanged with empty arguments; listeners read SelectedTabIndex or SelectedTab.
        /// </summary>
        protected virtual void OnChunkChanged()
        {
            if (tabChanged != null)
                tabChanged(this, new EventArgs());
        }

        /// <summary>
        /// Stores the offset without wrapping; the snap animation calls this directly with its
        /// interpolated values.
        /// </summary>
        protected virtual void OnOffsetChange(int offset)
        {
            this.offset = offset;
            Invalidate(InvalidationFlag.LayoutAppearance);
        }

        /// <summary>
        /// Rebuilds the child list only when size, appearance or layout is flagged: arrow buttons
        /// first, left out while a drag is active, then the tab captions that overlap the bar.
        /// </summary>
        protected override void OnLayout()
        {
            if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Appearance | InvalidationFlag.Layout))
            {
                SubControls.Clear();

                if (!scroll)
                {
                    if (iLeftButton == null)
                        subControls.Add(LeftButton);
                    else
                        subControls.Add(iLeftButton);
                    if (iRightButton == null)
                        subControls.Add(RightButton);
                    else
                        subControls.Add(iRightButton);
                    // Arrows are shown only when there is more than one tab to move to.
                    if (iLeftButton != null)
                        iLeftButton.Visible = chunks.Count > 1;
                    if (iRightButton != null)
                        iRightButton.Visible = chunks.Count > 1;
                    if (LeftButton != null)
                        LeftButton.Visible = chunks.Count > 1;
                    if (RightButton != null)
                        RightButton.Visible = chunks.Count > 1;
                }

                // calculate

                int n = chunks.Count;
                int tw = n * barw;

                if (tw != 0)
                {
                    int m = offset % (tw);

                    if (m < 0) m += tw;

                    // j is the tab whose span contains m, i.e. the leftmost visible tab.
                    int j = m / barw;

                    if (j > n)
                        j -= n;
                    else
                        if (j < 0)
                            j += n;

                    // x is that tab's left edge relative to the bar, 0 or negative. Example: 3
                    // tabs, barw 100, offset 150: m 150, j 1, x -50; tab 1 goes at -50, tab 2 at
                    // 50, then x reaches 150 > barw and the loop stops.
                    int x = j * barw - m;

                    if (x > tw)
                        x -= tw;

                    while (j < n)
                    {
                        if (x > barw) break;

                        Control cap = chunks[j].Caption;

                        cap.Bounds = new Rectangle(barx + x, bary, barw, barh);

                        SubControls.Add(cap);

                        x += barw;
                        j++;

                        // A single tab is placed once rather than repeated along the bar.
                        if (n == 1) break;

                        // Wrap to the first tab so the strip continues past the last one.
                        if (j >= n)
                            j = 0;
                    }
                }
            }

            background.Bounds = new Rectangle(0, 0, Width, Height);
            base.OnLayout();
        }

        /// <summary>
        /// The caption uses the skin's focus font while the bar or any of its arrow buttons has
        /// focus; nothing changes while disabled or unskinned.
        /// </summary>
        private void FocusChangedLocalHandler(Object sender, EventArgs e)
        {
            if (!this.Enabled || Skin == null) return;

            bool hasfocus = this.HasFocus;
            if (LeftButton != null) hasfocus |= LeftButton.HasFocus;
            if (RightButton != null) hasfocus |= RightButton.HasFocus;
            if (iLeftButton != null) hasfocus |= iLeftButton.HasFocus;
            if (iRightButton != null) hasfocus |= iRightButton.HasFocus;

            if (hasfocus) caption.Font = Skin.CaptionFocusFont;
            else caption.Font = Skin.CaptionFont;
        }

        public override void OnGotFocus()
        {
            FocusChangedLocalHandler(null, null);
        }

        public override void OnLostFocus()
        {
            FocusChangedLocalHandler(null, null);
            base.OnLostFocus();
        }

        /// <summary>
        /// Propagates the enabled state to the arrow buttons and to the selected tab's caption
        /// only; when disabled the caption colour is dimmed from the skin text colour.
        /// </summary>
        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            if (LeftButton != null)	LeftButton.Enabled = this.Enabled;
            if (RightButton != null) RightButton.Enabled = this.Enabled;
            if (iLeftButton != null) iLeftButton.Enabled = this.Enabled;
            if (iRightButton != null) iRightButton.Enabled = this.Enabled;
            if (this.SelectedTab != null) this.SelectedTab.Caption.Enabled = this.Enabled;
            if (Skin == null) return;

            if (Enabled) caption.Color = Skin.TextColor;
            else caption.Color = Converter.GetDisabledFontColor(Skin.TextColor);
        }

        #region Events

        /// <summary>
        /// Offset follows the drag from where it began, so a positive Dx lowers the offset by that
        /// many pixels.
        /// </summary>
        public virtual void OnScroll(ScrollEventArgs e)
        {
            if (e.Handled || !scroll) return;
            e.Handled = true;
            this.Offset = offset0 - e.Dx;
        }

        /// <summary>
        /// Accepts only horizontal drags; it stops any snap animation, and with fewer than two tabs
        /// cancels the drag while still marking it handled.
        /// </summary>
        public virtual void OnBeginScrollData(BeginScrollEventArgs e)
        {
            scroll = false;
            if (e.Handled || (e.ScrollDirection & (ScrollDirection.Left | ScrollDirection.Right)) == 0) return;
            this.StopOffsetAnim();
            if (chunks.Count > 1)
            {
                scroll = true;
                offset0 = this.Offset;
            }
            else e.Cancel = true;
            e.Handled = true;
        }

        /// <summary>
        /// Only a drag this control accepted triggers the snap.
        /// </summary>
        public virtual void OnEndScrollData(EndScrollEventArgs e)
        {
            if (scroll) GoToValidOffset();
            scroll = false;
        }

        /// <summary>
        /// Wraps the offset, then, if it lies between tab edges, animates it to the nearest edge.
        /// Example: 3 tabs, barw 100, offset -130 becomes 170 after adding 300, index (170 + 50) /
        /// 100 = 2, so the animation runs from 170 to 200.
        /// </summary>
        private void GoToValidOffset()
        {
            // Re-assigning passes the current value through ValidateOffset.
            Offset = Offset;  // valid offset

            int currentOffset = Offset;
            StopOffsetAnim();

            // An offset already on a tab edge starts no animation and leaves SelectedTabIndex as
            // it is.
            if (currentOffset % barw != 0)
            {
                // These locals shadow the barw and offset0 fields; the drag's stored offset0 is
                // not touched.
                int barw = this.barw;
                int n = chunks.Count;
                int tw = barw * n;

                if (currentOffset < 0) currentOffset += tw;
                currentOffset %= barw * n;

                int index = (currentOffset + barw / 2) / barw;
                int offset0 = index * barw;

                if (currentOffset - offset0 > barw) currentOffset -= tw;

                gotoDefaultAnim = new Animation(Animation.DefaultDuration, currentOffset, offset0, 0);
                gotoDefaultAnim.Progress += OnOffsetAnimProgress;
                gotoDefaultAnim.InvokeAsync();

                gotoDefaultAnim.Complete += gotoDefaultAnim_Complete;
            }
        }

        /// <summary>
        /// Once the snap finishes, the tab at the bar's left edge becomes selected, firing
        /// TabChanged if it differs.
        /// </summary>
        private void gotoDefaultAnim_Complete(object sender, AnimEventArgs e)
        {
            SelectedTabIndex = getCurrentIndex();
        }

        private void OnOffsetAnimProgress(object sender, AnimEventArgs e)
        {
            OnOffsetChange(e.Value);
        }

        private void StopOffsetAnim()
        {
            if (gotoDefaultAnim != null)
                gotoDefaultAnim.Abort();
        }

        #endregion

        #region Skin Support

        /// <summary>
        /// Assigning a different skin applies it at once; a null skin is stored but leaves the
        /// current look.
        /// </summary>
        public TouchTabBarSkin Skin
        {
            get { return skin; }
            set { if (skin != value) { skin = value; ApplySkin(); } }
        }

        TouchTabBarSkin skin;

        /// <summary>
        /// Relies on LeftButton and RightButton from the constructor. Image arrow buttons are
        /// created on the first skin with the matching image and afterwards only re-skinned; tab
        /// captions get the skin font.
        /// </summary>
        protected void ApplySkin()
        {
            if (Skin == null)
                return;
            Bounds = Skin.RefreshBounds(Bounds, true);
            Skin.ApplyBackground(background);

            caption.Font = Skin.CaptionFont;
            TextColor = Skin.TextColor;

			LeftButton.Skin = Skin.ButtonSkin;
			RightButton.Skin = Skin.ButtonSkin;
            if (Skin.LeftImage != null)
            {
                if (iLeftButton == null)
                {
                    iLeftButton = new ImageButton() { Vibrator = Vibrator };
                    iLeftButton.Click += new System.EventHandler(LeftButton_Click);
                    iLeftButton.FocusChanged += new System.EventHandler(FocusChangedLocalHandler);
                }
                iLeftButton.Bounds = this.iLeftBounds;
                iLeftButton.Skin = Skin.LeftImage;
            }
            if (Skin.RightImage != null)
            {
                if (iRightButton == null)
                {
                    iRightButton = new ImageButton() { Vibrator = Vibrator };
                    iRightButton.Click += new System.EventHandler(RightButton_Click);
                    iRightButton.FocusChanged += new System.EventHandler(FocusChangedLocalHandler);
                }
                iRightButton.Bounds = this.iRightBounds;
                iRightButton.Skin = Skin.RightImage;
            }
			foreach (Tab tab in chunks) tab.Caption.Font = Skin.Font;
			Invalidate(InvalidationFlag.Texture);
        }

		/// <summary>
		/// Looks the skin up by name in the container; the cast throws if that entry is some other
		/// skin type.
		/// </summary>
		public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
		{
			skinName = SkinName;
			SkinContainer = Container;
			Skin = (TouchTabBarSkin)SkinContainer.Skin(skinName);
		}

		/// <summary>
		/// Keeps the arrow buttons' vibration in step with the bar's; image buttons created later
		/// copy it when created.
		/// </summary>
		public override WindowsMobile.Led.Vibration Vibrator
		{
			get
			{
				return base.Vibrator;
			}
			set
			{
				base.Vibrator = value;
				if (LeftButton != null)
					LeftButton.Vibrator = value;
				if (RightButton != null)
					RightButton.Vibrator = value;
				if (iLeftButton != null)
					iLeftButton.Vibrator = value;
				if (iRightButton != null)
					iRightButton.Vibrator = value;
			}
		}

		string skinName;

		#endregion

		#region Clear
		/// <summary>
		/// Empties the tabs; if a tab was selected, TabChanged fires and the offset becomes -barw.
		/// </summary>
		public void Clear()
		{
			// Remove all tabs from TabBar control
			chunks.Clear();
			SelectedTabIndex = -1;
		}
		#endregion
	}

	

	#region TouchTabBarSkin

	/// <summary>
	/// Skin for TouchTabBar with caption font settings and three button skins: ButtonSkin for the
	/// text arrows, plus LeftImage and RightImage, which stay null unless the XML has matching
	/// elements.
	/// </summary>
	public class TouchTabBarSkin : UniversalSkin, IXMLLoadedSkin
	{
		public string CaptionFontName = "Tahoma";
		public int CaptionFontSize = 9;
		public FontStyle CaptionFontStyle;
		public FontStyle CaptionFocusFontStyle = FontStyle.Underline;

		public ButtonBaseSkin ButtonSkin;
		public ButtonBaseSkin LeftImage;
		public ButtonBaseSkin RightImage;

		public TouchTabBarSkin() : base()
		{
			ButtonSkin = new ButtonBaseSkin();
		}

		#region Settings
		#region LoadFromXML
		/// <summary>
		/// Reads caption attributes by case-insensitive name; a value that fails to convert is
		/// ignored and the default kept. A non-empty element then has its button, left and right
		/// children loaded, each starting from a copy of this skin's settings, and reading stops at
		/// the next end element the loop meets.
		/// </summary>
		public override bool LoadFromXML(XmlReader reader, string ImagesPath)
		{
			base.LoadFromXML(reader, ImagesPath);

			reader.MoveToElement();

			bool isInitialContainer = !reader.IsEmptyElement;

			while (reader.MoveToNextAttribute()) // Read attributes
			{
				if (reader.Name.ToLower().CompareTo("captionfontsize") == 0) { try { CaptionFontSize = System.Convert.ToInt32(reader.Value); } catch {} }
				else if (reader.Name.ToLower().CompareTo("captionfontname") == 0) { try { CaptionFontName = reader.Value; } catch {} }
				else if (reader.Name.ToLower().CompareTo("captionfontstyle") == 0) { try { CaptionFontStyle = Converter.FontStyleFromString(reader.Value); } catch {} } 
				else if (reader.Name.ToLower().CompareTo("captionfocusfontstyle") == 0) { try { CaptionFocusFontStyle = Converter.FontStyleFromString(reader.Value); } catch {} } 
			}

			if (!isInitialContainer)
				return true;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name.ToLower() == "button")
					{
						this.CopyTo(ButtonSkin);
						ButtonSkin.Container = Container;
						ButtonSkin.LoadFromXML(reader, ImagesPath);
					}
					if (reader.Name.ToLower() == "left")
					{
						LeftImage = new ButtonBaseSkin();
						this.CopyTo(LeftImage);
						LeftImage.Container = Container;
						LeftImage.LoadFromXML(reader, ImagesPath);
					}
					if (reader.Name.ToLower() == "right")
					{
						RightImage = new ButtonBaseSkin();
						this.CopyTo(RightImage);
						RightImage.Container = Container;
						RightImage.LoadFromXML(reader, ImagesPath);
					}
				}

				if (reader.NodeType == XmlNodeType.EndElement)
					return true;
			}

			return true;
		}
		#endregion

		#region Copy
		/// <summary>
		/// Copies the shared appearance fields and copies each button skin into new objects; the
		/// caption font fields keep the new skin's defaults.
		/// </summary>
		public TouchTabBarSkin Copy()
		{
			TouchTabBarSkin newSkin = new TouchTabBarSkin();

			newSkin.sBackground = sBackground;
			newSkin.BackgroundColor = BackgroundColor;
			newSkin.TextColor = TextColor;
			newSkin.ImgAttr = ImgAttr;
			newSkin.FontName = FontName;
			newSkin.FontSize = FontSize;
			newSkin.FontStyle = FontStyle;

			ButtonSkin.CopyTo(newSkin.ButtonSkin);
			if (LeftImage != null)
			{
				newSkin.LeftImage = new ButtonBaseSkin();
				LeftImage.CopyTo(newSkin.LeftImage);
			}
			if (RightImage != null)
			{
				newSkin.RightImage = new ButtonBaseSkin();
				RightImage.CopyTo(newSkin.RightImage);
			}

			return newSkin;
		}
		#endregion
		#endregion

		/// <summary>
		/// Built from the container on first access and cached; later changes to the caption font
		/// fields do not rebuild it.
		/// </summary>
		public Engine.OGLFont CaptionFont
		{
			get
			{
				if (fCaptionFont == null)
				{
					fCaptionFont = Container.GetFontSprite(new Font(CaptionFontName, CaptionFontSize, CaptionFontStyle));
				}

				return fCaptionFont;
			}
		}

		public Engine.OGLFont CaptionFocusFont
		{
			get
			{
				if (fCaptionFocusFont == null)
				{
					fCaptionFocusFont = Container.GetFontSprite(new Font(CaptionFontName, CaptionFontSize, CaptionFocusFontStyle));
				}

				return fCaptionFocusFont;
			}
		}

		protected Engine.OGLFont fCaptionFont, fCaptionFocusFont;
	}

	#endregion
}
