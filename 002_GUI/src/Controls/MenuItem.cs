/*
 * A menu row that draws an optional check mark, its text, an optional submenu arrow and a
 * highlight background as an ordered list of visuals, and owns a submenu created on demand.
 * Reading Items or ItemCount, or calling AddItem or AddSeparator, creates that submenu, while
 * HasItems only reports a submenu that already exists and has entries. Each layout pass refreshes
 * the text and color and inserts or removes the arrow and the background at the front of the list,
 * depending on HasItems and IsSelected. Clicking an item with children opens its submenu beside
 * it, kept inside the screen. Otherwise the click closes the owning menu and raises the base
 * click.
 */
using System;
using System.Drawing;

using Renderer.Visuals;
using Renderer.Images;
using Renderer.Animations;
using Renderer.Controls.Interfaces;
using Renderer.OGL1Engine;
using System.Collections.Generic;
using Renderer.Utils;
using Renderer.Core;

namespace Renderer.Controls
{
    public class MenuItem : ItemBase, ISelectable
    {
        public readonly int CornerRadius = Scale(10);

        ImageVisual arrowImage;
        ImageVisual checkBoxImage;
        StringVisual visualText;
        BackgroundVisual background;

        bool? isChecked = null;
        string text;

        /// <summary>
        /// The list is handed to the base as Visuals, and the arrow and background are inserted at
        /// index 0 when they are needed.
        /// </summary>
        List<Visual> visuals;

        private Menu subMenu;

        /// <summary>
        /// Only the check image and the text start in the list. The check image uses the text color
        /// and stays hidden until Checked gets a non-null value.
        /// </summary>
        public MenuItem()
        {


            visuals = new List<Visual>(3);

            visualText = new StringVisual();
            checkBoxImage = new ImageVisual();
            checkBoxImage.Image = SysImages.Point;
            checkBoxImage.UseTextColor = true;
            checkBoxImage.Visible = false;

            visuals.Add(checkBoxImage);
            visuals.Add(visualText);

            this.Visuals = visuals;
            Size = new System.Drawing.Size(240, 64);
        }

        /// <summary>
        /// Disposes the submenu, the arrow and the background it created, then detaches the visual
        /// list before base disposal.
        /// </summary>
        public override void Dispose()
        {
            if (subMenu != null)
                subMenu.Dispose();

            if (arrowImage != null)
                arrowImage.Dispose();

            if (background != null)
                background.Dispose();


            background = null;
            arrowImage = null;
            this.Visuals = null;

            base.Dispose();
        }

        /// <summary>
        /// The first read builds the submenu with the owning menu, which is null when the list view
        /// is not a Menu.
        /// </summary>
        protected Menu SubMenu
        {
            get
            {
                if (subMenu == null)
                    subMenu = new Menu(this.Menu);

                return subMenu;
            }
        }

        protected Menu Menu
        {
            get { return this.ListView as Menu; }
        }

        public Boolean HasItems
        {
            get { return this.subMenu != null && this.subMenu.ItemCount > 0; }
        }

        /// <summary>
        /// Null means no check state, and layout then leaves the check image as it was. A change
        /// invalidates the appearance and raises CheckedChanged.
        /// </summary>
        public bool? Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;

                    OnCheckedChanged();
                }
            }
        }
        public string Text
        {
            // Never returns null. A changed value invalidates the text and raises TextChanged.
            get { return text ?? String.Empty; }
            set
            {
                if (text != value)
                {
                    text = value;

                    OnTextChanged();
                }
            }
        }

        public OGLFont Font
        {
            get { return this.visualText.Font; }
            // A submenu that already exists receives the new font as well.
            set
            {
                this.visualText.Font = value;
                if (subMenu != null)
                    this.subMenu.Font = this.visualText.Font;
            }
        }

        /// <summary>
        /// Reading this creates the submenu even if it stays empty.
        /// </summary>
        public System.Collections.Generic.IList<ItemBase> Items
        {
            get { return SubMenu.Items; }
        }


        public int ItemCount
        {
            get { return SubMenu.ItemCount; }
        }


        protected override void OnLayout()
        {
            visualText.Text = text;

            // Disabled items are gray. Enabled ones use HighlightedTextColor while selected and
            // TextColor otherwise.
            if (Enabled)
                visualText.Color = IsSelected ? HighlightedTextColor : TextColor;
            else
                visualText.Color = Color.Gray;

            PrepareArrowImage();

            // The text is measured and placed again only when the invalidation mask has a bit of
            // 0x1001 set. It starts 48 units from the left and stops 4 units short of the right
            // edge. Example: height 64 and text height 20 give a top of 22, before scaling.
            if (((int)InvalidationMask & 0x1001) != 0)
            {
                int textHeight = visualText.TextSize.Height;

                visualText.Bounds = ScaledRect(48, (Height - textHeight) / 2, Width - 48 - 4, textHeight);
            }

            if (Checked != null)
            {
                checkBoxImage.Visible = (bool)Checked;

                // The 16x16 mark sits at x 16. At the default height of 64 its top is (64 - 16) /
                // 2 = 24, before scaling.
                checkBoxImage.Bounds = ScaledRect(16, ((Height - 16) / 2), 16, 16);
            }

            if (IsSelected)
            {
                // The background is built only on the first selection, from the menu's highlight
                // color and the skin background, and its bounds are set at that moment.
                if (background == null)
                {
                    background = new BackgroundVisual();
                    background.Colors = ColorUtil.CreateFlatChromeColors(this.Menu.HiglightColor);
                    background.Style = RenderStyle.Chrome;
                    background.Texture = this.Skin.Background;

                    InitBackground();
                }

                if (!visuals.Contains(background))
                    visuals.Insert(0, background);
            }
            else
                visuals.Remove(background);

            base.OnLayout();
        }


        /// <summary>
        /// The arrow is created once and is removed from the list, without being disposed, when the
        /// submenu has no entries. Its 12x24 box ends 20 units from the right edge and is centred
        /// vertically.
        /// </summary>
        private void PrepareArrowImage()
        {
            if (HasItems)
            {
                if (arrowImage == null)
                {
                    arrowImage = new ImageVisual();
                    arrowImage.Image = SysImages.SubItemArrow;
                    arrowImage.Size = new Size(12, 24);
                    arrowImage.Color = Color.Empty;
                    arrowImage.UseTextColor = true;
                }

                if (!visuals.Contains(arrowImage))
                    visuals.Insert(0, arrowImage);

                arrowImage.Bounds = ScaledRect(Width - 20 - arrowImage.Width, (Height - arrowImage.Height) / 2, arrowImage.Width, arrowImage.Height);
            }
            else if (arrowImage != null)
                visuals.Remove(arrowImage);

        }

        private void InitBackground()
        {
            if (background != null)
                background.Bounds = Scale(ClientBounds);
        }

        protected virtual void OnCheckedChanged()
        {
            Invalidate(InvalidationFlag.Appearance);

            if (CheckedChanged != null)
                CheckedChanged(this, EventArgs.Empty);
        }
        protected virtual void OnTextChanged()
        {
            Invalidate(InvalidationFlag.Text);

            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }
        public override void OnSelectedChanged()
        {
            base.OnSelectedChanged();

            // While selected the text color becomes white, and otherwise it becomes Color.Empty.
            TextColor = IsSelected ? Color.White : Color.Empty;
        }

        public override void OnMouseUp(MouseUpEventArgs e)
        {
            base.OnMouseUp(e);

            e.AllowDoubleClick = false;
        }

        /// <summary>
        /// Disabled items ignore the click after no vibration. An item with children opens its
        /// submenu and raises no Click. A leaf closes its menu first, then raises the base click.
        /// </summary>
        public override void OnClick()
        {
            if (Enabled)
            {
                if (Vibrator != null)
                    Vibrator.ShortVibrate();

                if (HasItems)
                    OpenSubMenu();
                else
                {
                    if (this.Menu != null) this.Menu.Close();
                    base.OnClick();
                }
            }
        }

        /// <summary>
        /// PreLoad runs before Width and TotalHeight are read. The height is capped at the screen
        /// height and the width is at least 240. The submenu starts at the item's top-right corner
        /// and is pulled back inside the screen. If it would then begin at or left of the parent
        /// menu's left edge, it flips so that it ends at the item's left edge. Example: screen
        /// width 480, item from 0 to 300, width 240: X is 300, then 240 because 540 exceeds 480,
        /// and there is no flip since 0 is less than 240.
        /// </summary>
        public void OpenSubMenu()
        {
            ViewArea screen = Screen;

            SubMenu.PreLoad();

            Size newSize = new Size(SubMenu.Width, Math.Min(SubMenu.TotalHeight, screen.Height));
            if (newSize.Width < 240) newSize.Width = 240;

            // Attempt to calculate the position where to place submenu
            Rectangle bound = ToScreenBounds();
            Rectangle subBounds = new Rectangle(bound.Right, bound.Top, newSize.Width, newSize.Height);
            Rectangle parentMenu = this.Menu.ToScreenBounds();

            // check if menu will be visible
            if (subBounds.Right > screen.Width)
                subBounds.X = screen.Width - subBounds.Width;

            // check if submenus doesn't overlaps old menu
            if (parentMenu.Left >= subBounds.Left)
                subBounds.X = parentMenu.Left - subBounds.Width + (bound.Left - parentMenu.Left);

            if (subBounds.Bottom > screen.Height)
                subBounds.Y = screen.Height - subBounds.Height;

            // check if indeces outofrange
            if (subBounds.X < 0) subBounds.X = 0;
            if (subBounds.Y < 0) subBounds.Y = 0;

            TransitionMode mode = TransitionMode.FadeIn;

            SubMenu.Bounds = subBounds;
            SubMenu.Invalidate(InvalidationFlag.LayoutAppearance);

            SubMenu.Show(mode | TransitionMode.FadeIn);
            SubMenu.FocusItem();
        }

        /// <summary>
        /// Each add method forwards to the submenu and creates it if needed.
        /// </summary>
        public MenuItem AddItem(string text)
        {
            return SubMenu.AddItem(text);
        }

        public MenuItem AddItem(string text, bool isChecked)
        {
            return SubMenu.AddItem(text, isChecked);
        }

        public ItemSeparator AddSeparator()
        {
            return SubMenu.AddSeparator();
        }

        protected override void ApplySkin()
        {
            base.ApplySkin();
            // Goes through the Font setter, so an existing submenu gets the skin font too.
            this.Font = this.Skin.Font;
        }

        public event EventHandler CheckedChanged;

        public event EventHandler TextChanged;
    }
}
