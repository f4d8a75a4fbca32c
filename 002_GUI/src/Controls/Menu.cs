/*
 * A pop-up list of menu items that Show(Control) places beside an anchor control according to
 * MenuPosition, keeps on the screen, attaches to the current ViewArea and animates in. While shown
 * it listens to the ViewArea's mouse focus changes and hides itself when focus moves to a control
 * other than its anchor. Hiding runs an animation whose completion detaches the menu and raises
 * Hidden; Close also closes the chain of parent menus. Only one transition runs per menu at a
 * time, because a running one is finished before the next starts.
 */
using System;
using System.Drawing;

using Renderer.Animations;
using Renderer.Controls.Classes;
using Renderer.Core;
using Renderer.OGL1Engine;

namespace Renderer.Controls
{
    /// <summary>
    /// Pop-up list of <see cref="MenuItem"/>s shown beside the control that opens it
    /// </summary>
    public class Menu : ListView
    {
        /// <summary>
        /// Transitions duration
        /// </summary>
        private const int TransitionDuration = 375;
        /// <summary>
        /// Width in pixels below which the menu is widened when shown.
        /// </summary>
        private const int MinWidth = 240;

        /// <summary>
        /// The menu this one was opened from; Close walks up through it.
        /// </summary>
        private Menu parent;
        private Control anchor;
        /// <summary>
        /// Null until set; the getter then falls back to Skin.Font.
        /// </summary>
        private OGLFont font;
        /// <summary>
        /// The running animation, kept so that the next Show or Hide can finish it first.
        /// </summary>
        private AnimEventArgs transition;

        public Menu()
        {
            // Colors come from the skin, and by default the menu opens above its anchor.
            MenuPosition = MenuPosition.Top;
            HiglightColor = Skin.HighlightedColor;
            Color = Skin.BackgroundColor;
            TextColor = Skin.TextColor;
        }

        public Menu(Menu parent)
            : this()
        {
            this.parent = parent;
        }

        /// <summary>
        /// Where the menu opens relative to the control that opens it
        /// </summary>
        public MenuPosition MenuPosition { get; set; }

        /// <summary>
        /// Background color of the selected item
        /// </summary>
        public Color HiglightColor { get; set; }

        /// <summary>
        /// Font of the items
        /// </summary>
        public OGLFont Font
        {
            get
            {
                if (font == null)
                    font = Skin.Font;
                return font;
            }
            set
            {
                // The new font is pushed to the existing MenuItems only; separators and other
                // items are skipped, and AddItem gives it to later items.
                font = value;
                foreach (ItemBase item in Items)
                {
                    MenuItem menuItem = item as MenuItem;
                    if (menuItem != null)
                        menuItem.Font = font;
                }
            }
        }

        public MenuItem AddItem(string text)
        {
            // Each new item takes the menu's current Font and Vibrator.
            MenuItem item = new MenuItem { Text = text, Font = Font, Vibrator = Vibrator };
            Items.Add(item);
            return item;
        }

        public MenuItem AddItem(string text, bool isChecked)
        {
            MenuItem item = AddItem(text);
            item.Checked = isChecked;
            return item;
        }

        public ItemSeparator AddSeparator()
        {
            ItemSeparator separator = new ItemSeparator();
            Items.Add(separator);
            return separator;
        }

        /// <summary>
        /// Opens the menu beside the given control
        /// </summary>
        public void Show(Control anchor)
        {
            this.anchor = anchor;
            Rectangle anchorBounds = anchor.ToScreenBounds();
            Size screen = ViewArea.Current.Size;
            // Example: Width 180, TotalHeight 900 and a 800x480 screen give a size of 240x480.
            Size size = new Size(Math.Max(MinWidth, Width), Math.Min(TotalHeight, screen.Height));
            Point location;
            TransitionMode mode;

            // The Bottom values open below the anchor, left-aligned except BottomRight, which
            // lines up the right edges; Custom keeps the current Location; all other values open
            // above, right-aligned only for TopRight.
            switch (MenuPosition)
            {
                case MenuPosition.Bottom:
                case MenuPosition.BottomLeft:
                case MenuPosition.BottomRight:
                    location = new Point(MenuPosition == MenuPosition.BottomRight ? anchorBounds.Right - size.Width : anchorBounds.Left, anchorBounds.Bottom);
                    mode = TransitionMode.Show | TransitionMode.SwipeUp | TransitionMode.Fade;
                    break;
                case MenuPosition.Custom:
                    location = Location;
                    mode = TransitionMode.FadeIn;
                    break;
                default:
                    location = new Point(MenuPosition == MenuPosition.TopRight ? anchorBounds.Right - size.Width : anchorBounds.Left, anchorBounds.Top - size.Height);
                    mode = TransitionMode.Show | TransitionMode.SwipeDown | TransitionMode.Fade;
                    break;
            }

            // keep the menu on the screen
            if (location.X + size.Width > screen.Width)
                location.X = screen.Width - size.Width;
            if (location.Y + size.Height > screen.Height)
                location.Y = screen.Height - size.Height;
            // The left and top clamps run last, so a menu larger than the screen starts at 0.
            if (location.X < 0)
                location.X = 0;
            if (location.Y < 0)
                location.Y = 0;

            Bounds = new Rectangle(location, size);
            Show(mode);
        }

        /// <summary>
        /// Shows the menu at its bounds with animation in specified display mode
        /// </summary>
        public void Show(TransitionMode mode)
        {
            if (transition != null && transition.IsRunning)
                transition.Finish();
            // Showing is raised before the menu is attached and before its focus handler is added.
            if (Showing != null)
                Showing(this, EventArgs.Empty);

            ViewArea.Current.Attach(this);
            ViewArea.Current.MouseFocusChanged += OnScreenFocusChanged;
            StartTransition(mode, null);
        }

        /// <summary>
        /// Hides the menu with animation in specified mode
        /// </summary>
        public void Hide(TransitionMode mode)
        {
            // An invisible menu is left alone; otherwise the focus handler is removed at once,
            // while detaching waits for OnHideComplete.
            if (!Visible)
                return;
            ViewArea.Current.MouseFocusChanged -= OnScreenFocusChanged;
            StartTransition(mode, OnHideComplete);
        }

        /// <summary>
        /// Closes this menu and the menus it was opened from
        /// </summary>
        public void Close()
        {
            // This menu hides first, then each parent closes in turn, so closing a submenu closes
            // the whole chain.
            Hide(TransitionMode.Hide | TransitionMode.SwipeDown | TransitionMode.Fade);
            if (parent != null)
                parent.Close();
        }

        private void StartTransition(TransitionMode mode, EventHandler<AnimEventArgs> onCompleted)
        {
            if (transition != null && transition.IsRunning)
                transition.Finish();

            // Only hides pass a completion handler, so the menu is detached when the hide
            // animation ends.
            transition = Transition.InvokeAsync(this, mode, TransitionDuration, 0, onCompleted);
        }

        private void OnHideComplete(object sender, AnimEventArgs e)
        {
            ViewArea.Current.Detach(this);
            if (Hidden != null)
                Hidden(this, EventArgs.Empty);
        }

        /// <summary>
        /// A touch outside the menu (and outside the control that opened it) closes the menu
        /// </summary>
        private void OnScreenFocusChanged(object sender, EventArgs e)
        {
            Control focused = Screen.MessageServer.MouseFocusControl;
            // A null focus or a touch on the anchor leaves the menu open, as does focus while the
            // menu itself has it.
            if (focused != null && focused != anchor && !HasFocus)
                Hide(TransitionMode.Hide | TransitionMode.SwipeDown | TransitionMode.Fade);
        }

        protected override void ApplySkin()
        {
            base.ApplySkin();
            // Applying the skin again resets the colors and pushes the skin font to the existing
            // items.
            Color = Skin.BackgroundColor;
            HiglightColor = Skin.HighlightedColor;
            Font = Skin.Font;
        }

        public event EventHandler Showing;
        public event EventHandler Hidden;
    }
}
