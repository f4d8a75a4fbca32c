/*
 * Bottom toolbar with left and right soft-key buttons and a centered on-screen keyboard toggle,
 * all drawn over one rectangle background. Each side button can be bound to a Menu, which turns it
 * into a toggle whose down state opens and closes that menu; the menu's own Showing and Hidden
 * events keep the button in step. The keyboard button drives Screen.InputPanel. Changes coming
 * back from the panel or from the window's ShowKeyboard setting update the button and raise
 * KeyboardClick. Color and size changes are recorded as invalidation flags and applied to the
 * children in OnLayout, and F1 and F2 on the window press the side buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Visuals;
using Renderer.Animations;
using Renderer.Utils;
using Renderer.Images;

namespace Renderer.Controls {
    public class MainMenuToolbar : ToolbarBase {
        private Button leftButton;
        private Button rightButton;
        private Menu leftMenu;
        private Menu rightMenu;
        private ImageButton keyboardButton;
        private Control[] subControls;
        private RectangleVisual background;
        /// <summary>
        /// Height of the side buttons, measured up from the toolbar's bottom edge. It is also the
        /// toolbar's initial height, and OnSizeChanged overwrites it when the height changes.
        /// </summary>
        private int buttonHeight = 64;
        private Color color = Color.Blue;
        /// <summary>
        /// Set whenever the input panel's enabled state changes. The next keyboard button
        /// DownChanged then only clears it and returns, without touching the input panel or raising
        /// KeyboardClick.
        /// </summary>
        private bool KeyboardCheck = false;
        public WindowsMobile.Led.Vibration Vibrator;

        public MainMenuToolbar(WindowsMobile.Led.Vibration vibrator)
            : base() {
            this.background = new RectangleVisual();
            this.Vibrator = vibrator;


            // Side buttons start disabled and are enabled by OnButtonTextChanged once they get
            // non-empty text.
            this.leftButton = new Button();
            leftButton.NotifyLongMouseDown = false;
            this.leftButton.Enabled = false;
            this.leftButton.Style = RenderStyle.Chrome;
            this.leftButton.Vibrator = vibrator;

            this.rightButton = new Button();
            rightButton.NotifyLongMouseDown = false;
            this.rightButton.Enabled = false;
            this.rightButton.Style = RenderStyle.Chrome;
            this.rightButton.Vibrator = vibrator;

            this.leftButton.TextChanged += new EventHandler(OnButtonTextChanged);
            this.rightButton.TextChanged += new EventHandler(OnButtonTextChanged);
            this.rightButton.PressedChanged += new EventHandler(OnButtonPressedChanged);
            this.leftButton.PressedChanged += new EventHandler(OnButtonPressedChanged);
            this.leftButton.DownChanged += new EventHandler(OnButtonPressedChanged);
            this.rightButton.DownChanged += new EventHandler(OnButtonPressedChanged);

            this.keyboardButton = new ImageButton();
            this.keyboardButton.Icon = SysImages.Keyboard;
            // As a toggle the keyboard button stays down after release, and
            // OnKeyboardBtnDownChanged copies its IsDown into the input panel's Enabled.
            this.keyboardButton.Toggle = true;
            this.keyboardButton.IconColor = ColorUtil.AlphaColor(Color.White, 240);
            this.keyboardButton.Vibrator = vibrator;
            this.keyboardButton.NotifyLongMouseDown = false;

            this.keyboardButton.DownChanged += new EventHandler(OnKeyboardBtnDownChanged);

            // Plain assignment, so IgnoreClipping replaces any flags the button had before.
            this.keyboardButton.Flags = ControlFlags.IgnoreClipping;


            // Fixed child list returned by SubControls; the background is drawn as a visual rather
            // than as a child.
            subControls = new Control[]{ 
                this.leftButton,
                this.rightButton,
                this.keyboardButton
            };

            Visuals = new Visual[]{
                background
            };

            this.Height = buttonHeight;

            // The panel's own EnabledChanged and the screen-level notification both route to the
            // same handler.
            Screen.InputPanel.EnabledChanged += new EventHandler(InputPanel_EnabledChanged);
            Screen.InputPanelEnabledChanged += new EventHandler(InputPanel_EnabledChanged);
        }

        /// <summary>
        /// Forwards the panel change to KeyboardClick subscribers, then arms KeyboardCheck. The
        /// keyboard button's next DownChanged is then ignored instead of writing its state back to
        /// the panel.
        /// </summary>
        private void InputPanel_EnabledChanged(object sender, EventArgs e) {
            if (keyboardClick != null) {
                keyboardClick(sender, e);
            }

            KeyboardCheck = true;
        }
        protected internal override IList<Control> SubControls {
            get {
                return subControls;
            }
        }

        public Button LeftButton {
            get {
                return leftButton;
            }
        }

        public Button RightButton {
            get {
                return rightButton;
            }
        }

        public Menu LeftMenu {
            get {
                return leftMenu;
            }
            // Unhooks the previous menu before storing the new one, so no handlers stay on a
            // replaced menu. Passing null detaches the menu and turns the button back into a plain
            // push button.
            set {
                RemoveLeftMenu();
                leftMenu = value;
                SetLeftMenu();
            }
        }

        public Menu RightMenu {
            get {
                return rightMenu;
            }
            set {
                RemoveRightMenu();
                rightMenu = value;
                SetRightMenu();
            }
        }

        public Color Color {
            get {
                return color;
            }
            set {
                if (color != value) {
                    color = value;
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        public bool ShowKeyboardButton { get; set; }

        /// <summary>
        /// Applies pending invalidations before base layout runs. Colors are applied only when the
        /// Color flag is set, and geometry only for size, margin, appearance or layout changes.
        /// </summary>
        protected override void OnLayout() {
            if (CheckFlag(InvalidationFlag.Color)) {
                background.Color = color;
                leftButton.Color = color;
                rightButton.Color = color;
                // The keyboard button gets the toolbar color blended toward white at 128, the same
                // value OnShowKeyboard restores when the keyboard is hidden.
                keyboardButton.Color = ColorUtil.AlphaBlendColor(color, Color.White, 128);
            }

            if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Margin | InvalidationFlag.Appearance | InvalidationFlag.Layout)) {
                // Example: a 480 by 64 toolbar with buttonHeight 64 gives the left button (0, 0,
                // 240, 64) and the right button (240, 0, 240, 64).
                leftButton.Bounds = new Rectangle(0, this.Height - buttonHeight, this.Width / 2, buttonHeight);
                rightButton.Bounds = new Rectangle(this.Width / 2, this.Height - buttonHeight, this.Width / 2, buttonHeight);
                // Centered horizontally and aligned to the bottom edge, so a 60-wide button on a
                // 480-wide bar sits at x = 210. Visibility follows ShowKeyboardButton only on
                // these layout passes.
                keyboardButton.Location = new Point((this.Width - keyboardButton.Width) / 2, this.Height - keyboardButton.Height);
                keyboardButton.Visible = ShowKeyboardButton;
                background.Bounds = new Rectangle(0, 0, this.Width, this.Height);
            }
            base.OnLayout();
        }

        /// <summary>
        /// When the new height differs from buttonHeight, it becomes the new buttonHeight and base
        /// handling is skipped. Base size handling runs only when the two already match.
        /// </summary>
        protected override void OnSizeChanged() {
            if (this.Height != buttonHeight) {
                buttonHeight = Height;
            } else {
                base.OnSizeChanged();
            }
        }


        /// <summary>
        /// Enables a side button once it receives non-empty text; clearing the text later does not
        /// disable it again.
        /// </summary>
        private void OnButtonTextChanged(object sender, EventArgs e) {
            Button btn = (Button)sender;
            if (!String.IsNullOrEmpty(btn.Text)) {
                btn.Enabled = true;
            }
        }

        private void OnButtonPressedChanged(object sender, EventArgs e) {
            Button btn = (Button)sender;
        }

        event EventHandler keyboardClick;
        /// <summary>
        /// Runs on every down-state change of the keyboard toggle. A pending KeyboardCheck swallows
        /// one call; otherwise the input panel is enabled exactly when the button is down, and
        /// KeyboardClick is raised.
        /// </summary>
        private void OnKeyboardBtnDownChanged(object sender, EventArgs e) {
            if (KeyboardCheck) {
                KeyboardCheck = false;
                return;
            }
            ImageButton btn = sender as ImageButton;
            if (btn != null) {
                Screen.InputPanel.Enabled = btn.IsDown;
            }
            if (keyboardClick != null) {
                keyboardClick(sender, e);
            }
        }

        /// <summary>
        /// Public accessor over the private keyboardClick field, which InputPanel_EnabledChanged
        /// also raises directly.
        /// </summary>
        public event EventHandler KeyboardClick {
            add { keyboardClick += value; }
            remove { keyboardClick -= value; }
        }

        public bool KeyboardButtonState {
            get {
                return keyboardButton.IsDown;
            }
            set {
                keyboardButton.IsDown = value;
            }
        }

        /// <summary>
        /// Removal works because delegates compare equal by target and method, so a new delegate
        /// for the same handler detaches the one added in SetLeftMenu.
        /// </summary>
        private void RemoveLeftMenu() {
            if (leftMenu != null) {
                leftButton.DownChanged -= new EventHandler(leftButton_DownChanged);
                leftMenu.Showing -= new EventHandler(leftMenu_Showing);
                leftMenu.Hidden -= new EventHandler(leftMenu_Hidden);
            }
        }

        /// <summary>
        /// A bound menu makes the button a toggle. The menu's Showing and Hidden events push IsDown
        /// back, so the button stays down while the menu is open even when the menu opens or closes
        /// by other means.
        /// </summary>
        private void SetLeftMenu() {
            leftButton.Toggle = leftMenu != null;
            if (leftMenu != null) {
                leftButton.DownChanged += new EventHandler(leftButton_DownChanged);
                leftMenu.Showing += new EventHandler(leftMenu_Showing);
                leftMenu.Hidden += new EventHandler(leftMenu_Hidden);
            }
        }

        void leftMenu_Hidden(object sender, EventArgs e) {
            leftButton.IsDown = false;
        }

        void leftMenu_Showing(object sender, EventArgs e) {
            leftButton.IsDown = true;
        }

        /// <summary>
        /// Button down shows the menu anchored to the button; button up hides it with a combined
        /// hide, swipe-down and fade transition.
        /// </summary>
        void leftButton_DownChanged(object sender, EventArgs e) {
            if (leftButton.IsDown) {
                leftMenu.Show(leftButton);
            } else {
                leftMenu.Hide(TransitionMode.Hide | TransitionMode.SwipeDown | TransitionMode.Fade);
            }
        }

        /// <summary>
        /// Same wiring as the left menu, applied to the right button.
        /// </summary>
        private void RemoveRightMenu() {
            if (rightMenu != null) {
                rightButton.DownChanged -= new EventHandler(rightButton_DownChanged);
                rightMenu.Showing -= new EventHandler(rightMenu_Showing);
                rightMenu.Hidden -= new EventHandler(rightMenu_Hidden);
            }
        }

        private void SetRightMenu() {
            rightButton.Toggle = rightMenu != null;
            if (rightMenu != null) {
                rightButton.DownChanged += new EventHandler(rightButton_DownChanged);
                rightMenu.Showing += new EventHandler(rightMenu_Showing);
                rightMenu.Hidden += new EventHandler(rightMenu_Hidden);
            }
        }

        void rightMenu_Hidden(object sender, EventArgs e) {
            rightButton.IsDown = false;
        }

        void rightMenu_Showing(object sender, EventArgs e) {
            rightButton.IsDown = true;
        }

        void rightButton_DownChanged(object sender, EventArgs e) {
            if (rightButton.IsDown) {
                rightMenu.Show(rightButton);
            } else {
                rightMenu.Hide(TransitionMode.Hide | TransitionMode.SwipeDown | TransitionMode.Fade);
            }
        }

        /// <summary>
        /// Moves the key and keyboard handlers from the old window to the new one before base
        /// handling, so only the current window drives the toolbar.
        /// </summary>
        protected override void OnWindowChanging(Window oldValue, Window newValue) {
            if (oldValue != null) {
                oldValue.KeyDown -= new System.Windows.Forms.KeyEventHandler(OnWindowKeyDown);
                oldValue.ShowKeyboardChanged -= new EventHandler(OnShowKeyboard);
            }

            if (newValue != null) {
                newValue.ShowKeyboardChanged += new EventHandler(OnShowKeyboard);
                newValue.KeyDown += new System.Windows.Forms.KeyEventHandler(OnWindowKeyDown);
            }

            base.OnWindowChanging(oldValue, newValue);
        }

        /// <summary>
        /// F1 and F2 click the left and right buttons and mark the key handled. Any other key
        /// returns early so Handled stays false, and keys already handled elsewhere are ignored.
        /// </summary>
        protected virtual void OnWindowKeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (!e.Handled) {
                switch (e.KeyCode) {
                    case System.Windows.Forms.Keys.F1:
                        this.LeftButton.PerformClick();
                        break;

                    case System.Windows.Forms.Keys.F2:
                        this.RightButton.PerformClick();
                        break;

                    default:
                        return;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Syncs the toggle with the window's ShowKeyboard and recolors it: a fixed light blue
        /// while shown, the blended toolbar color while hidden. Reads this.Window, which is set
        /// when the call comes from the handler attached in OnWindowChanging.
        /// </summary>
        protected virtual void OnShowKeyboard(object sender, EventArgs e) {
            ImageButton btn = keyboardButton;
            btn.IsDown = this.Window.ShowKeyboard;

            if (this.Window.ShowKeyboard) {
                btn.Color = Color.FromArgb(40, 192, 255);
            } else {
                btn.Color = ColorUtil.AlphaBlendColor(color, Color.White, 128);
            }
        }

        public int ButtonHeight {
            get { return buttonHeight; }
            set {
                if (buttonHeight != value) {
                    buttonHeight = value;
                }
            }
        }

        /// <summary>
        /// The skin's background color goes through the Color property, so it reaches the children
        /// on the next layout via the Color flag. Both side buttons share one button skin.
        /// </summary>
        protected override void ApplySkin() {
            base.ApplySkin();
            Color = Skin.BackgroundColor;
            keyboardButton.Skin = Skin.KeyboardButton;
            leftButton.Skin = Skin.ButtonSkin;
            rightButton.Skin = Skin.ButtonSkin;
        }
    }
}
