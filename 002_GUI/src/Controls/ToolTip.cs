/*
 * Shows a row of image buttons inside a tooltip panel, and the panel sizes itself to fit them.
 * Changing ButtonSize marks size and layout as invalid. PreLayout then works out Bounds and
 * ClientBounds from the button count and size, and OnLayout places each button left to right
 * inside ClientBounds before calling the base layout. The base control sees the buttons through
 * SubControls.
 */
using System.Collections.Generic;

using Renderer.Controls.Base;
using Renderer.Controls.Classes;

using Renderer.Enums;

namespace Renderer.Controls {
  public class ToolTip: ToolTipBase {
    private ControlCollection<ImageButton> buttons;
		private System.Drawing.Size buttonSize;

    public ToolTip() {
      // Set through the property rather than the field, so the default size also raises Size and
      // Layout invalidation.
      ButtonSize = new System.Drawing.Size(72,72);
      this.buttons = new ControlCollection<ImageButton>(this);
    }
    
    public override void Dispose() {
      // Clears the button collection before the base control is disposed.
      buttons.Clear();
      base.Dispose();
    }

    public ControlCollection<ImageButton> Buttons {
      get { return buttons; }
    }

    protected override internal IList<Control> SubControls {
      get {
        return buttons.Controls;
      }
    }

    public System.Drawing.Size ButtonSize {
      get { return buttonSize; }
			set { if (buttonSize != value) { buttonSize = value; Invalidate(InvalidationFlag.Size | InvalidationFlag.Layout); } }
    }

    protected override void PreLayout() {
      base.PreLayout();
      
      if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Margin | InvalidationFlag.Appearance |
        InvalidationFlag.Layout)) {

        // Each button takes its width plus an 8-pixel gap, minus the trailing gap, plus 32 of
        // padding; three 72-wide buttons give 3 * 80 + 32 - 8 = 264.
        var width = buttons.Count * (ButtonSize.Width + 8) + 32 - 8;
        var height = ButtonSize.Height + 40;
        // The client area starts 32 pixels down when Position is Below and 16 otherwise, inside a
        // height of ButtonSize.Height + 40 (112 for the default).
        int top = Position == ToolTipPosition.Below ? 32 : 16;
        Bounds = new System.Drawing.Rectangle(Left, Top, width, height);
        ClientBounds = new System.Drawing.Rectangle(16,top,width - 16, height - 24);
      }
    }
    
    protected override void OnLayout() {
      if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Margin | InvalidationFlag.Appearance |
        InvalidationFlag.Layout)) {

        int cnt = buttons.Count;
        // With no buttons nothing is placed, and this guard also keeps the division below from
        // dividing by zero.
        if (cnt > 0) {
          var clientWidth = ClientWidth;
          var clientHeight = ClientHeight;
          var btnWidth = clientWidth / cnt;

          int	x, y, width, height;
          var clientBounds = ClientBounds;
					x = clientBounds.Left; y = clientBounds.Top;
					width = ButtonSize.Width; height = ButtonSize.Height;
          // Buttons keep the fixed ButtonSize and sit 8 pixels apart from the client origin: with
          // 72-wide buttons and Left 16, x runs 16, 96, 176.
          foreach (var button in buttons) {
            button.Bounds = new System.Drawing.Rectangle(x, y, width, height);
						x += width + 8;
          }
        }
      }
      // Runs after the buttons have their bounds, so the base layout sees the final positions.
      base.OnLayout();
    }
  }
}
