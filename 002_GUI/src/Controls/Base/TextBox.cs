/*
 * A single-line text field drawn as four visuals (background, selection rectangle, text and
 * caret), whose places OnLayout works out again from the shared text, caretIndex, selectionStart
 * and selectionLength fields. Key events and the clipboard methods change those fields through
 * Replace and MoveCaret, and each change invalidates the control so the next layout moves the
 * selection and caret. Every change to the text, whether set from code or typed, goes through
 * OnTextChanged, which raises TextChanged. ReadOnly blocks Paste, typing, Backspace and Delete and
 * hides the caret, but caret moves and Copy still work.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Renderer.Images;
using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Visuals;
using Renderer.Controls.Interfaces;

namespace Renderer.Controls.Base
{
    /// <summary>
    /// One-line text field: text, caret and selection, typed into through the keys, with Cut, Copy and Paste
    /// </summary>
    public class TextBox : NotifyEventControl, IInputEventBehavior, IToolTip
    {
        /// <summary>
        /// Padding in pixels between the control edge and the text; the text bounds, the selection
        /// and the caret are all offset by it, so the caret x is TextMargin plus the measured width
        /// of the text before it.
        /// </summary>
        private const int TextMargin = 6;

        private BackgroundVisual background;
        private RectangleVisual selection;
        private StringVisual visualText;
        private RectangleVisual caret;
        private OGLImage backgroundTexture;
        private OGLImage selectedBackgroundTexture;
        private TextBoxToolTip toolTip;
        private string text = string.Empty;
        /// <summary>
        /// Caret position as a character index, kept in the range 0 to text.Length.
        /// </summary>
        private int caretIndex;
        /// <summary>
        /// The selection is empty whenever selectionLength is 0; selectionStart is then left as it
        /// was and is not used.
        /// </summary>
        private int selectionStart;
        private int selectionLength;

        public TextBox()
        {
            background = new BackgroundVisual { Colors = ColorUtil.SingleColor(Color.White) };
            selection = new RectangleVisual { Color = Color.FromArgb(20, 172, 255), Visible = false };
            visualText = new StringVisual
            {
                LineMode = LineMode.SingleLine,
                Alignment = Alignment.Near,
                LineAlignment = Alignment.Center,
                Font = OGLFont.Regular,
                Color = Color.Black
            };
            caret = new RectangleVisual { Color = Color.Black, Visible = false };

            Visuals = new Visual[] { background, selection, visualText, caret };

            BackgroundTexture = SysImages.TextBox;
            SelectedBackgroundTexture = SysImages.SelectedTextBox;
            NotifyLongMouseDown = false;
            Size = new Size(200, 48);
        }

        #region Properties

        public string Text
        {
            get { return text; }
            set
            {
                // Null is stored as an empty string so that Length, Substring and MeasureWidth
                // never see null.
                if (value == null)
                    value = string.Empty;
                if (text != value)
                {
                    text = value;
                    // Text set from code puts the caret at the end and clears the selection;
                    // assigning the same text changes nothing and raises no TextChanged.
                    caretIndex = text.Length;
                    selectionStart = 0;
                    selectionLength = 0;
                    OnTextChanged();
                }
            }
        }

        public bool ReadOnly { get; set; }

        public OGLFont Font
        {
            get { return visualText.Font; }
            set
            {
                if (visualText.Font != value)
                {
                    visualText.Font = value;
                    Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        public OGLImage BackgroundTexture
        {
            get { return backgroundTexture; }
            set
            {
                if (backgroundTexture != value)
                {
                    backgroundTexture = value;
                    Invalidate(InvalidationFlag.Texture | InvalidationFlag.Appearance);
                }
            }
        }

        public OGLImage SelectedBackgroundTexture
        {
            get { return selectedBackgroundTexture; }
            set
            {
                if (selectedBackgroundTexture != value)
                {
                    selectedBackgroundTexture = value;
                    Invalidate(InvalidationFlag.Texture | InvalidationFlag.Appearance);
                }
            }
        }

        /// <summary>
        /// Position of the caret in the text
        /// </summary>
        public int CaretIndex
        {
            get { return caretIndex; }
        }

        public string SelectedText
        {
            // The range stays inside the text because only SelectAll and the one-character ranges
            // made by Delete and Backspace set a non-zero length, and those are cleared by
            // Replace.
            get { return text.Substring(selectionStart, selectionLength); }
        }

        public event EventHandler TextChanged;

        #endregion

        #region Editing

        public void SelectAll()
        {
            // On empty text this gives a zero-length selection; with a selection, OnLayout hides
            // the caret.
            selectionStart = 0;
            selectionLength = text.Length;
            caretIndex = text.Length;
            Invalidate(InvalidationFlag.Appearance);
        }

        public void Cut()
        {
            // Without a selection nothing happens; when ReadOnly, the selected text is still
            // copied but not removed.
            if (selectionLength == 0)
                return;
            Copy();
            if (!ReadOnly)
                Replace(string.Empty);
        }

        public void Copy()
        {
            if (selectionLength > 0)
                Clipboard.SetDataObject(SelectedText);
        }

        public void Paste()
        {
            if (ReadOnly)
                return;
            IDataObject data = Clipboard.GetDataObject();
            // Only text data is pasted; it goes over the selection or in at the caret, and the
            // caret ends after it.
            if (data != null && data.GetDataPresent(DataFormats.Text))
                Replace((string)data.GetData(DataFormats.Text));
        }

        /// <summary>
        /// Puts the given string in the place of the selection (or at the caret)
        /// </summary>
        private void Replace(string value)
        {
            // Example: text "hello", selectionStart 1, selectionLength 3, value "X": Remove gives
            // "ho", Insert gives "hXo", caret 2. With no selection, Remove takes out nothing and
            // value goes in at the caret.
            int start = selectionLength > 0 ? selectionStart : caretIndex;
            string newText = text.Remove(start, selectionLength).Insert(start, value);
            selectionLength = 0;
            text = newText;
            caretIndex = start + value.Length;
            OnTextChanged();
        }

        private void MoveCaret(int index)
        {
            // Clamped, so Left at 0 or Right at the end leaves the caret where it is; any
            // selection is dropped, not reduced to one of its edges.
            caretIndex = Math.Max(0, Math.Min(text.Length, index));
            selectionLength = 0;
            Invalidate(InvalidationFlag.Appearance);
        }

        protected virtual void OnTextChanged()
        {
            // Layout is invalidated before handlers run; an override must call this base method to
            // keep both the redraw and the event.
            Invalidate(InvalidationFlag.LayoutAppearance);
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Layout

        protected override void OnLayout()
        {
            bool focused = IsFocused;
            // The focused texture is used only when one is set; otherwise the normal texture
            // stays.
            background.Texture = focused && selectedBackgroundTexture != null ? selectedBackgroundTexture : backgroundTexture;
            background.Bounds = new Rectangle(0, 0, Width, Height);

            visualText.Text = text;
            // An empty TextColor leaves the visual's color (black by default) as it is, and then a
            // disabled box is not greyed either.
            if (!TextColor.IsEmpty)
                visualText.Color = Enabled ? TextColor : Converter.GetDisabledFontColor(TextColor);
            // Math.Max keeps the width from going negative when the control is narrower than two
            // margins.
            visualText.Bounds = new Rectangle(TextMargin, 0, Math.Max(0, Width - 2 * TextMargin), Height);

            // Example: Height 48 and CharHeight 20 give top (48 - 20) / 2 = 14, so selection and
            // caret are centred vertically.
            int lineHeight = Font != null ? Font.CharHeight : Height - 2 * TextMargin;
            int top = (Height - lineHeight) / 2;
            selection.Visible = selectionLength > 0;
            if (selection.Visible)
            {
                // Each edge is the width of the text before it: start 2, length 3 spans from the
                // width of the first 2 characters to the width of the first 5.
                int x1 = TextMargin + MeasureWidth(selectionStart);
                int x2 = TextMargin + MeasureWidth(selectionStart + selectionLength);
                selection.Bounds = new Rectangle(x1, top, x2 - x1, lineHeight);
            }

            // The caret is 2 pixels wide and shown only while focused, editable and without a
            // selection; its bounds are updated on every layout.
            caret.Visible = focused && !ReadOnly && selectionLength == 0;
            caret.Bounds = new Rectangle(TextMargin + MeasureWidth(caretIndex), top, 2, lineHeight);

            base.OnLayout();
        }

        private int MeasureWidth(int length)
        {
            // Zero for no font or an empty prefix; otherwise the width of the first length
            // characters.
            if (Font == null || length <= 0)
                return 0;
            return Font.MeasureString(text.Substring(0, length)).Width;
        }

        #endregion

        #region Focus

        public override void OnGotFocus()
        {
            base.OnGotFocus();
            // Focus changes swap the texture and show or hide the caret on the next layout.
            Invalidate(InvalidationFlag.Appearance);
        }

        public override void OnLostFocus()
        {
            base.OnLostFocus();
            Invalidate(InvalidationFlag.Appearance);
        }

        public override void OnMouseDown(MouseDownEventArgs e)
        {
            base.OnMouseDown(e);
        }

        public override bool CanFocus
        {
            // ReadOnly does not stop the box from taking focus; only a disabled box refuses it.
            get { return Enabled; }
        }

        #endregion

        #region IInputEventBehavior Members

        public virtual void OnKeyDown(KeyEventArgs e)
        {
            // Keys not listed below stay unhandled so other handlers can take them.
            if (e.Handled)
                return;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    MoveCaret(caretIndex - 1);
                    e.Handled = true;
                    break;
                case Keys.Right:
                    MoveCaret(caretIndex + 1);
                    e.Handled = true;
                    break;
                case Keys.Home:
                    MoveCaret(0);
                    e.Handled = true;
                    break;
                case Keys.End:
                    MoveCaret(text.Length);
                    e.Handled = true;
                    break;
                case Keys.Delete:
                    // With no selection, Delete selects the character after the caret and removes
                    // it; at the end of the text the selection stays empty and Replace still
                    // raises TextChanged.
                    if (!ReadOnly)
                    {
                        if (selectionLength == 0 && caretIndex < text.Length)
                        {
                            selectionStart = caretIndex;
                            selectionLength = 1;
                        }
                        Replace(string.Empty);
                    }
                    e.Handled = true;
                    break;
            }
        }

        public virtual void OnKeyUp(KeyEventArgs e)
        {
        }

        public virtual void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.Handled || ReadOnly)
                return;
            char c = e.KeyChar;
            // Backspace selects the character before the caret, so after Replace the caret sits
            // one place to the left.
            if (c == '\b')
            {
                if (selectionLength == 0 && caretIndex > 0)
                {
                    selectionStart = caretIndex - 1;
                    selectionLength = 1;
                }
                Replace(string.Empty);
                e.Handled = true;
            }
            else if (!char.IsControl(c))
            {
                // Any printable character replaces the selection or goes in at the caret; other
                // control characters are left unhandled.
                Replace(c.ToString());
                e.Handled = true;
            }
        }

        #endregion

        #region IToolTip Members

        public ToolTipBase ToolTip
        {
            get
            {
                // Made on first access and reused after that.
                if (toolTip == null)
                    toolTip = new TextBoxToolTip();
                return toolTip;
            }
        }

        #endregion
    }
}
