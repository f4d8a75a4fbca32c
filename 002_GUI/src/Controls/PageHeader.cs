/*
 * Draws a fixed-height header bar for a page hierarchy: the current page's title in the center,
 * its parent's title shrunk at the left beside a back arrow, and the page's button at the right.
 * Assigning Page picks a GoBack, GoForward or Change mode from the parent links, keeps the old
 * page as TransitionPage and runs an animation from 0 to maxTransitionValue. Each tick stores the
 * value in transitionState and invalidates. OnLayout then places, scales and fades the visuals
 * through AdjustAnimation, or through AdjustNoAnimation once the mode is back to None. A click
 * that starts in the left quarter goes back to the parent page.
 */
using System;
using System.Collections.Generic;
using Renderer.Visuals;
using Renderer.Utils;
using System.Drawing;
using Renderer.OGL1Engine;
using Renderer.Core;
using Renderer.Controls.Interfaces;
using Renderer.Controls.Classes;
using Renderer.Animations;
using Renderer.Images;

namespace Renderer.Controls
{
    public class PageHeader : NotifyEventControl, ISkinned<PageHeaderSkin>
    {
        /// <summary>
        /// Full alpha of the back arrow when shown; AdjustBackArrow scales its fades against this.
        /// </summary>
        const int arrowAlpha = 100;
        /// <summary>
        /// End of the page transition range; transitionState and the Transition event progress run
        /// from 0 to this.
        /// </summary>
        const int maxTransitionValue = 1000;
        public const int DefaultHeight = 64;
        /// <summary>
        /// Scale of a title resting in the parent slot; AdjustParent grows it back toward 1 during
        /// navigation.
        /// </summary>
        const float shrinkFactor = 0.43f;
        /// <summary>
        /// One static font shared by every header instance.
        /// </summary>
        private static OGLFont font = new OGLFont(new Font(FontFamily.GenericSerif, 12.6f, FontStyle.Regular));
        Color titleColor;

        Color color;
        NavigationMode transitionMode;
        Renderer.Controls.Base.ButtonBase transitionButton;
        Renderer.Visuals.BackgroundVisual background;
        Renderer.Visuals.StringVisual titleTextVisual;
        Renderer.Visuals.StringVisual parentTextVisual;
        Renderer.Visuals.ImageVisual arrowLeft;
        StringVisual nextTitleText;
        Renderer.Visuals.StringVisual transitionTextVisual;
        List<Visual> visuals;
        ControlCollection buttons;
        int transitionState;
        Renderer.Controls.Base.ButtonBase button;
        ScaleTransform parentTransform;
        ScaleTransform transitionTextTransform;
        ScaleTransform titleTransform;

        public PageHeader()
        {
            float fontScale = 1;
            visuals = new List<Visual>();
            buttons = new ControlCollection(this);
            this.Size = new Size(480, DefaultHeight);
            background = new BackgroundVisual();
            titleTextVisual = new StringVisual
            {
                ScaleFactor = fontScale,
                LineMode = LineMode.SingleLineEndElipsis,
                Alignment = Alignment.Center,
                LineAlignment = Alignment.Center,
                Shadowed = true,
                Font = font
            };

        parentTextVisual = new StringVisual
            {
                ScaleFactor = fontScale,
                LineMode = LineMode.SingleLineEndElipsis,
                Alignment = Alignment.Center,
                LineAlignment = Alignment.Center,
                Shadowed = true,
                Font = font
            };


        nextTitleText = new StringVisual
        {
            ScaleFactor = fontScale,
            Visible = false,
            LineMode = LineMode.SingleLineEndElipsis,
            Alignment = Alignment.Center,
            LineAlignment = Alignment.Center,
            Shadowed = true,
            Font = font
        };

        transitionTextVisual = new StringVisual
            {
                ScaleFactor = fontScale,
                Visible = false,
                LineMode = LineMode.SingleLineEndElipsis,
                Alignment = Alignment.Center,
                LineAlignment = Alignment.Center,
                Shadowed = true,
                Font = font
            };

            // The parent and grandparent labels start shrunk, matching their resting size in the
            // left slot.
            parentTransform = new ScaleTransform
            {
                X = shrinkFactor,
                Y = shrinkFactor
            };
            parentTextVisual.Transformations = new Transformation[] { parentTransform };

            arrowLeft = new ImageVisual { Image = SysImages.LeftImage };

            transitionTextTransform = new ScaleTransform
            {
                X = shrinkFactor,
                Y = shrinkFactor
            };
            transitionTextVisual.Transformations = new Transformation[] { transitionTextTransform };

            titleTransform = new ScaleTransform();
            titleTextVisual.Transformations = new Transformation[] { titleTransform };

            // Reading Skin here creates a default skin if none was set, so the colors always start
            // from a skin.
            color = Skin.BackgroundColor;
            titleColor = Skin.TextColor;

            visuals.Add(background);
            visuals.Add(arrowLeft);
            visuals.Add(transitionTextVisual);
            visuals.Add(nextTitleText);
            visuals.Add(parentTextVisual);
            visuals.Add(titleTextVisual);
            Visuals = visuals;
        }

        public Color TitleColor
        {
            get { return titleColor; }
            set
            {
                // Invalidates only on an actual change, so reassigning the same color does not
                // request text recoloring.
                if (titleColor != value)
                {
                    titleColor = value;
                    Invalidate(InvalidationFlag.TextColor);
                }
            }
        }

        public Color Color
        {
            get { return color; }
            set
            {
                if (color != value)
                {
                    color = value;
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        public string Title
        {
            get
            {
                if (page == null)
                    return string.Empty;
                return page.Title;
            }
        }

        public Renderer.Controls.Base.ButtonBase Button { get { return page == null ? null : page.Button; } }

        protected NavigationMode TransitionMode
        {
            get { return transitionMode; }
            private set { transitionMode = value; }
        }

        public bool IsInTransition { get { return transitionMode != NavigationMode.None; } }

        /// <summary>
        /// Setting this from outside invalidates layout and appearance; ProgressTransition writes
        /// the field directly and invalidates on its own.
        /// </summary>
        public int TransitionState
        {
            get { return transitionState; }
            set
            {
                if (transitionState != value)
                {
                    transitionState = value;
                    OnTransitionPosChanged();
                }
            }
        }

        Interfaces.IPage page;

        public Interfaces.IPage Page
        {
            get { return page; }
            set
            {
                // Select can drop the change while a transition is running, so PageChanged is
                // raised only when the page really changed.
                if (page != value)
                {
                    Select(value);
                    if (page == value)
                        OnPageChanged();
                }
            }
        }

        public Interfaces.IPage TransitionPage { get; private set; }

        protected virtual string GetParentTitle()
        {
            Interfaces.IPage page = this.page == null ? null : this.page.ParentPage;
            if (page == null)
                return string.Empty;
            return page.Title;
        }

        /// <summary>
        /// Text for the label that moves behind the parent slot. In GoForward it is the old page's
        /// parent, which shrinks away; during other transitions it is the current page's parent,
        /// and when idle it is the grandparent.
        /// </summary>
        protected virtual string GetGrandparentTitle()
        {
            if (IsInTransition && transitionMode == NavigationMode.GoForward)
            {
                if (TransitionPage == null || TransitionPage.ParentPage == null)
                    return string.Empty;

                return TransitionPage.ParentPage.Title;
            }

            Interfaces.IPage page = this.page == null ? null : this.page.ParentPage;
            if (page != null && !IsInTransition)
                page = page.ParentPage;

            return page == null ? string.Empty : page.Title;
        }

        /// <summary>
        /// Any height other than DefaultHeight is replaced, and base handling is skipped for the
        /// rejected size.
        /// </summary>
        protected override void OnSizeChanged()
        {
            if (Height != DefaultHeight)
            {
                Size = new Size(Size.Width, DefaultHeight);
                return;
            }

            base.OnSizeChanged();
        }

        protected virtual void OnTransitionPosChanged()
        {
            Invalidate(InvalidationFlag.LayoutAppearance);
        }

        /// <summary>
        /// Texts and the button are refreshed from the pages on every layout, before the animated
        /// or static placement below can override them.
        /// </summary>
        protected override void OnLayout()
        {
            background.Size = Control.Scale(Size);
            // The plastic gradient is rebuilt only when an appearance change is pending.
            if ((InvalidationMask & InvalidationFlag.Appearance) != 0)
            {
                background.Colors = ColorUtil.CreatePlasticColors(color);
            }
            background.Alpha = Alpha;
            int left = Width / 4;
            parentTextVisual.Text = GetParentTitle();
            titleTextVisual.Text = Title;
            transitionTextVisual.Text = GetGrandparentTitle();
            button = Button;
            // The arrow sits centered on the left quarter line; with Width 480 and Height 64 it is
            // at (112, 24), 16 by 16.
            arrowLeft.Bounds = ScaledRect(left - 8, (Height - 16) / 2, 16, 16);

            // Runs before the placement branch so the current page's button is the only
            // sub-control before AdjustButtons adds the old page's button during a transition.
            AdjustButton();
            if (transitionMode == NavigationMode.None)
            {
                AdjustNoAnimation();
            }
            else
            {
                AdjustAnimation();
            }
            base.OnLayout();
        }

        void AdjustNoAnimation()
        {
            // Resets everything the animation changed: a hidden grandparent label, a full-size
            // title, a shrunk parent and an arrow only when a parent exists.
            if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Location | InvalidationFlag.Appearance | InvalidationFlag.Layout))
            {
                transitionTextVisual.Visible = false;
                transitionButton = null;
                parentTextVisual.Color = titleColor;
                parentTransform.Y = parentTransform.X = shrinkFactor;

                titleTextVisual.Color = titleColor;
                titleTransform.X = 1;
                titleTransform.Y = 1;
                arrowLeft.Visible = page != null && page.ParentPage != null;
                arrowLeft.Alpha = arrowAlpha;

                // Label height is the font height times the shrink factor, rounded; a CharHeight
                // of 20 gives (int)(8.6 + 0.5) = 9.
                int charHeight = (int)(parentTextVisual.Font.CharHeight * shrinkFactor + 0.5f);
                parentTextVisual.Bounds = ScaledRect(6, (Height - charHeight) / 2, Width / 2 - 12, charHeight);

                charHeight = titleTextVisual.Font.CharHeight;
                // The title starts 12 pixels right of the quarter line; with Width 480 it spans x
                // 132 to 360.
                titleTextVisual.Bounds = ScaledRect(Width / 4 + 12, (Height - charHeight) / 2, Width / 2 - 12, charHeight);
            }
        }

        protected virtual void AdjustButton()
        {
            // The cast assumes the first sub-control is a Button.
            Button oldButton = buttons.Count > 0 ? (Button)buttons[0] : null;
            // Clearing when more than one control is present drops the old page's button that
            // AdjustButtons added during a transition.
            if ((oldButton != button) || buttons.Count > 1)
            {
                buttons.Clear();
                if (button != null)
                    buttons.Add(button);
            }

            SetButtonBounds(button);
        }

        /// <summary>
        /// Clamps the button to 48..116 wide and 48..58 tall, right-aligned 4 pixels from the edge
        /// and centered vertically; a 200 by 30 button in a 480-wide header gets (360, 8, 116, 48).
        /// </summary>
        void SetButtonBounds(Renderer.Controls.Base.ButtonBase button)
        {
            if (button != null)
            {
                int w = Math.Min(116, button.Width);
                if (w < 48)
                    w = 48;

                int h = Math.Min(58, button.Height);
                if (h < 48)
                    h = 48;

                button.Bounds = new Rectangle(Width - w - 4, (Height - h) / 2, w, h);
            }
        }

        protected internal override IList<Control> SubControls
        {
            get { return buttons; }
        }

        public void GoBack()
        {
            if (page != null && page.ParentPage != null)
                Page = page.ParentPage;
        }

        /// <summary>
        /// While Invalidated is true the page is swapped with no animation. Otherwise a transition
        /// starts only when none is running; a request during a transition is dropped and the page
        /// stays. The mode is GoBack if the new page is the current one's parent, GoForward if the
        /// current page is the new one's parent, else Change.
        /// </summary>
        void Select(Interfaces.IPage page)
        {
            if (!Invalidated)
            {
                if (page != this.page)
                {
                    if (!IsInTransition)
                    {
                        if (this.page != null && page == this.page.ParentPage)
                        {
                            TransitionMode = NavigationMode.GoBack;
                        }
                        else if (page != null && this.page == page.ParentPage)
                        {
                            TransitionMode = NavigationMode.GoForward;
                        }
                        else
                        {
                            TransitionMode = NavigationMode.Change;
                        }
                        TransitionPage = this.page;
                        this.page = page;
                        // Set through the field so the TransitionState setter's invalidation is
                        // not triggered before the Begin notification.
                        transitionState = 0;

                        OnTransition(0, PageTransitionState.Begin);
                        // The animation drives ProgressTransition from 0 to maxTransitionValue
                        // over the default duration.
                        AnimEventArgs animEvent = new AnimEventArgs(Animation.DefaultDuration, 0, maxTransitionValue, 0);
                        animEvent.Progress += ProgressTransition;
                        animEvent.Invoke();
                    }
                }
            }
            else
            {
                this.page = page;
            }
        }

        /// <summary>
        /// The End notification is raised before CompleteTransition clears the mode and
        /// TransitionPage, so Transition handlers still see both. The final Invalidate carries the
        /// Layout flag, which lets AdjustNoAnimation restore the static layout once the mode is
        /// None.
        /// </summary>
        protected virtual void ProgressTransition(object sender, AnimEventArgs e)
        {
            PageTransitionState state = PageTransitionState.Progress;
            int progress = e.Value;
            if (e.IsCompleted)
            {
                state = PageTransitionState.End;
            }

            transitionState = progress;
            OnTransition(progress, state);

            if (e.IsCompleted)
            {
                CompleteTransition();
            }

            Invalidate(InvalidationFlag.Custom | InvalidationFlag.Appearance | InvalidationFlag.Layout);
        }

        protected virtual void CompleteTransition()
        {
            TransitionMode = NavigationMode.None;
            TransitionPage = null;
        }

        protected virtual void AdjustAnimation()
        {
            if (CheckFlag(InvalidationFlag.LayoutAppearance))
            {
                // Overall progress as an alpha; transitionState 500 gives 255 * 500 / 1000 = 127.
                int alpha = 255 * transitionState / maxTransitionValue;
                transitionButton = TransitionPage != null ? TransitionPage.Button : null;

                if (transitionMode != NavigationMode.Change)
                {
                    NavigateAnimation(alpha);
                }
                else
                {
                    ChangeAnimation(alpha);
                }

                AdjustBackArrow(alpha);
                AdjustButtons(alpha);
            }
        }

        /// <summary>
        /// Crossfades in place: the new title fades in while the old page's title fades out at the
        /// same spot. The parent label shows the new page's parent title fading in or, if that
        /// yields no title, the old page's parent title fading out.
        /// </summary>
        void ChangeAnimation(int alpha)
        {
            if (titleTextVisual.Text != parentTextVisual.Text)
            {
                transitionTextVisual.Text = TransitionPage != null ? TransitionPage.Title : string.Empty;
                transitionTextVisual.Visible = true;
                AdjustTitle(titleTextVisual, alpha, 0, titleTransform);
                AdjustTitle(transitionTextVisual, 255 - alpha, 0, transitionTextTransform);
            }
            else
            {
                AdjustTitle(titleTextVisual, 255, 0, titleTransform);
                transitionTextVisual.Visible = false;
            }

            string lastTitle = Page != null && Page.ParentPage != null ? Page.ParentPage.Title : null;
            if (lastTitle == null)
            {
                lastTitle = TransitionPage != null && TransitionPage.ParentPage != null ? TransitionPage.ParentPage.Title : string.Empty;
                alpha = 255 - alpha;
            }
                
            parentTextVisual.Text = lastTitle;
            AdjustParent(parentTextVisual, 0, parentTransform);
            parentTextVisual.Color = ColorUtil.AlphaColor(titleColor, alpha);
        }

        void NavigateAnimation(int alpha)
        {
            // transLevel runs 0 to 1000 for GoBack and 1000 to 0 for GoForward, so at 0 the deeper
            // page's title sits in the title slot and its parent's in the left slot, in both
            // directions.
            int transLevel = transitionState;
            if (transitionMode == NavigationMode.GoForward)
            {
                transLevel = maxTransitionValue - transLevel;
            }
            SetButtonBounds(transitionButton);

            int alpha2 = alpha;
            // Title alpha is full at transLevel 0 and nearly gone by halfway, because the doubled
            // value is clamped; transLevel 250 gives 255 - (255 * 250 / 1000 * 2) = 255 - 126 =
            // 129.
            alpha = 255 * transLevel / maxTransitionValue * 2;
            if (alpha > 255)
                alpha = 255;
            alpha = 255 - alpha;

            // Going forward, the old page's title moves from the title slot down into the parent
            // slot, the new title slides in from the right, and the old parent's label shrinks and
            // fades away.
            if (transitionMode == NavigationMode.GoForward)
            {
                AdjustGrandParent(alpha2, transLevel);
                AdjustParent(parentTextVisual, transLevel, parentTransform);
                AdjustTitle(titleTextVisual, alpha, transLevel, titleTransform);
            }
            else
            {
                // Going back, the new page's title grows from the parent slot into the title slot,
                // the new parent's label grows and fades in at the left, and the old page's title
                // slides off to the right.
                AdjustGrandParent(255 - alpha2, transLevel);
                AdjustParent(titleTextVisual, transLevel, titleTransform);
                // TransitionPage is set here, because GoBack is chosen only when a previous page
                // exists.
                parentTextVisual.Text = TransitionPage.Title;
                AdjustTitle(parentTextVisual, alpha, transLevel, parentTransform);
            }
        }

        /// <summary>
        /// The arrow fades only when exactly one of the old and new pages has a parent, in or out
        /// toward arrowAlpha; alpha 127 gives 100 * 127 / 255 = 49. Otherwise it holds steady at
        /// arrowAlpha or 0.
        /// </summary>
        void AdjustBackArrow(int alpha)
        {
            bool parentChecked = page != null && page.ParentPage != null;
            bool parentCheckedTransition = TransitionPage != null && TransitionPage.ParentPage != null;
            if (parentChecked != parentCheckedTransition)
            {
                int val = parentChecked ? alpha : 255 - alpha;
                arrowLeft.Visible = true;
                arrowLeft.Alpha = arrowAlpha * val / 255;
            }
            else
            {
                arrowLeft.Alpha = parentChecked ? arrowAlpha : 0;
                arrowLeft.Visible = true;
            }
        }

        /// <summary>
        /// Places a label in the title slot, shifted right by its share of the full width and at
        /// full scale; level 1000 pushes it one whole width to the right.
        /// </summary>
        void AdjustTitle(StringVisual title, int alpha, int transitionLevel, ScaleTransform transform)
        {
            int charHeight = title.Font.CharHeight;
            int off = Width * transitionLevel / maxTransitionValue;
            title.Bounds = ScaledRect(off + Width / 4 + 12, (Height - charHeight) / 2, Width / 2 - 12, charHeight);
            transform.X = 1;
            transform.Y = 1;
            title.Color = ColorUtil.AlphaColor(titleColor, alpha);
        }

        /// <summary>
        /// Interpolates a label from the parent slot (x 6, scale 0.43) at level 0 to the title slot
        /// (x Width / 4 + 12, scale 1) at level 1000. With Width 480 and level 500, x is 6 + 126 *
        /// 500 / 1000 = 69 and the scale is 0.715.
        /// </summary>
        void AdjustParent(StringVisual parent, int transitionLevel, ScaleTransform transform)
        {
            int off = (Width / 4 + 12 - 6) * transitionLevel / maxTransitionValue;
            int charHeight = (int)(parent.Font.CharHeight * shrinkFactor + 0.5f);
            parent.Bounds = ScaledRect(off + 6, (Height - charHeight) / 2, Width / 2 - 12, charHeight);

            const float diff = 1 - shrinkFactor;

            float scale = diff * transitionLevel / maxTransitionValue + shrinkFactor;
            transform.X = scale;
            transform.Y = scale;
        }

        /// <summary>
        /// Crossfades the two buttons: the current page's button takes alpha, and the old page's
        /// button, added to the sub-controls if missing, takes 255 - alpha.
        /// </summary>
        void AdjustButtons(int alpha)
        {
            if (button != null)
            {
                button.Alpha = alpha;
                button.Visible = true;
            }
            if (transitionButton != null)
            {
                if (!buttons.Contains(transitionButton))
                    buttons.Add(transitionButton);

                transitionButton.Visible = true;
                transitionButton.Alpha = 255 - alpha;
            }
        }

        /// <summary>
        /// Keeps the grandparent label fixed in the parent slot and scales it from 0.01 at level 0
        /// to 0.43 at level 1000. Its color uses 255 - alpha, so callers pass the inverse of the
        /// opacity they want.
        /// </summary>
        void AdjustGrandParent(int alpha, int transitionLevel)
        {
            StringVisual sv = transitionTextVisual;
            int charHeight = (int)(sv.Font.CharHeight * shrinkFactor + 0.5f);
            sv.Bounds = ScaledRect(6, (Height - charHeight) / 2, Width / 2 - 12, charHeight);
            const float diff = shrinkFactor - 0.01f;
            float scale = diff * transitionLevel / maxTransitionValue + 0.01f;
            transitionTextTransform.X = transitionTextTransform.Y = scale;
            transitionTextVisual.Color = ColorUtil.AlphaColor(titleColor, 255 - alpha);
            transitionTextVisual.Visible = true;
        }

        Point downPoint;

        public override void OnMouseDown(MouseDownEventArgs e)
        {
            // Stores the press point in client coordinates; the click test uses where the press
            // started, not where it ended.
            downPoint = e.ScreenToClient(e.Position);
            base.OnMouseDown(e);
        }

        public override void OnMouseUp(MouseUpEventArgs e)
        {
            if (!e.Handled)
            {
                // Double-click detection is turned off for releases that nothing else handled.
                e.AllowDoubleClick = false;
            }
            base.OnMouseUp(e);
        }

        public override void OnMouseClick(MouseClickEventArgs e)
        {
            if (!e.Handled)
            {
                // Only a press within the left quarter of the header counts as a back request;
                // base click handling is not called.
                Rectangle r = new Rectangle(0, 0, Width / 4, Height);
                e.Handled = r.Contains(downPoint);
                if (e.Handled)
                {
                    GoBack();
                }
            }
        }

        public event EventHandler PageChanged;

        protected virtual void OnPageChanged()
        {
            if (PageChanged != null)
            {
                PageChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler<PageTransitionEventArgs> Transition;

        /// <summary>
        /// Reports progress against the fixed 0 to maxTransitionValue range, along with the mode,
        /// the new page and the old page.
        /// </summary>
        protected virtual void OnTransition(int progress, PageTransitionState mode)
        {
            if (Transition != null)
            {
                PageTransitionEventArgs e = new PageTransitionEventArgs();
                e.Mode = transitionMode;
                e.Page = Page;
                e.TransitionPage = TransitionPage;
                e.BeginValue = 0;
                e.EndValue = maxTransitionValue;
                e.Progess = progress;
                e.State = mode;
                Transition(this, e);
            }
        }

        #region ISkinned<PageHeaderSkin> Members
        PageHeaderSkin skin;
        string skinName;
        UniversalSkinContainer SkinContainer;

        /// <summary>
        /// Created lazily, so reads before any skin is assigned get a default PageHeaderSkin.
        /// </summary>
        public PageHeaderSkin Skin
        {
            get
            {
                if (skin == null)
                {
                    skin = new PageHeaderSkin();
                }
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

        protected virtual void ApplySkin()
        {
            this.Color = Skin.BackgroundColor;
            this.TitleColor = Skin.TextColor;
        }
        /// <summary>
        /// Looks up the named skin in the container and applies it. A skin of another type makes
        /// the cast throw, and a null result is stored, so the getter supplies a default on the
        /// next read.
        /// </summary>
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            Skin = (PageHeaderSkin)SkinContainer.Skin(skinName);
        }

        #endregion
    }
}
