/*
 * An on-screen touch keyboard that builds a grid of KeyButton sub-controls and turns pointer
 * gestures into key input. A press or drag selects the key under the pointer and shows its text in
 * a floating tooltip, and releasing sends that key and clears the selection. The shared shiftState
 * is pushed to every button, and the shift and '.?123' keys cycle it through four states. Scroll
 * gestures over the panel are consumed and cancelled.
 */
using System;
using System.Drawing;

using System.Collections.Generic;
using Renderer.Controls.Classes;
using Renderer.Controls.Sys;
using Renderer.Core;
using Renderer.Utils;
using Renderer.Visuals;

namespace Renderer.Controls
{
	public class KeyboardPanel : Control, IMouseEventBehavior, IScrollEventBehavior, ISkinned<UniversalSkin>
	{
		public const int KeyboardHeight = 224;

		/// <summary>
		/// Default layout, one inner array per row, with each string becoming the Characters of one
		/// key button; Keys falls back to this when no custom layout is set.
		/// </summary>
		private readonly string[][] keyboardKeys = new string[][] 
		{
			new string[] { "qQ1!", "wW2\"", "eE3§", "rR4$", "tT5%", "yY6&", "uU7/", "iI8(", "oO9)", "pP0°"   },
			new string[] { "aA.!", "sS,?", "dD<:", "fF>;", "gG+_", "hH-'", "jJ*|", "kK/{", "lL^}"        },
			new string[] { "zZ@³", "xX#€", "cC(ä", "vV)ö", "bB[ü", "nN]ß", "mM=~"                         }
		};

		private const int keyHeight = 48;
		private const int keyWidth = 48;

		private string[][] keys;

		InternalToolTip toolTip;
		KeyButton selectedButton;
		KeyButton shiftKey;
		KeyButton backSpaceKey;
		KeyButton returnKey;
		KeyButton ctrlKey;
		KeyButton spaceKey;
		BackgroundVisual background;
		List<Visual> visuals;
		List<Control> buttons;
		Renderer.OGL1Engine.OGLImage glowTexture;
		int shiftState;
		Color color;
		UniversalSkin skin;

		private string skinName;
		private UniversalSkinContainer SkinContainer;

		public KeyboardPanel()
		{
			visuals		= new List<Visual>();
			buttons		= new List<Control>();
			glowTexture = new Renderer.OGL1Engine.OGLImage();
			using (System.IO.Stream texturestream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Renderer.Images.GlowButton.png"))
				glowTexture.LoadFromStream(texturestream);
			color = Skin.BackgroundColor;

			background	= new BackgroundVisual 
			{ 
				Colors = ColorUtil.CreatePlasticColors(color),
				Texture = Images.SysImages.Rectangle 
			};
			
			visuals.Add(background);

			// Width must be set before BuildKeys, which centres rows and sizes the system keys
			// from it.
			Size = new Size(480, KeyboardHeight);
			BuildKeys(keyboardKeys);

			Visuals = visuals;

			int w = 100;

			toolTip = new InternalToolTip
			{ 
				Font			= new OGL1Engine.OGLFont( new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold) ), 
				ScaleFactor		= 2,
				LineAlignment	= OGL1Engine.Alignment.Center,
				Alignment		= OGL1Engine.Alignment.Center,
				TextColor		= Color.Black,
				Bounds			= new Rectangle((Width - w)/2, (ViewArea.Current.Height - w)/3, w, w)
			};

			Visible = false;
		}

		public Color Color
		{
			get
			{
				return color;
			}

			set
			{
				if (color != value)
				{
					color = value;
					Invalidate(InvalidationFlag.Color);
				}
			}
		}

		public string[][] Keys
		{
			get
			{
				return keys == null ? keyboardKeys : keys;
			}

			set
			{
				if (keys != value)
				{
					keys = value;
					// Rebuilds from Keys rather than value, so assigning null restores the default
					// layout.
					BuildKeys(Keys);
				}
			}
		}

		public override void Dispose()
		{
			toolTip.Dispose();

			base.Dispose();
		}

		public int ShiftState
		{
			get
			{
				return shiftState;
			}

			set
			{
				shiftState = value;
				SetShift();
			}
		}

		KeyButton SelectedButton
		{
			get
			{
				return selectedButton;
			}

			set
			{
				if (selectedButton != value)
				{
					// Moves the IsSelected highlight from the old key to the new one, then
					// refreshes the tooltip for the new key, or hides it for null.
					if (selectedButton != null)
					{
						selectedButton.IsSelected = false;
					}

					selectedButton = value;

					if (selectedButton != null)
					{
						selectedButton.IsSelected = true;
					}

					SetToolTip(selectedButton);
				}
			}
		}

		void SetToolTip(KeyButton button)
		{
			// System keys and an empty selection detach the tooltip; any other key attaches it and
			// shows the text from GetKey.
			if (button != null && !button.IsSystem)
			{
				ViewArea.Current.Attach(toolTip);

				toolTip.Text = button.GetKey();
			}
			else
			{
				ViewArea.Current.Detach(toolTip);
			}
		}

		protected internal override IList<Control> SubControls
		{
			get
			{
				return buttons;
			}
		}

		void BuildKeys(string[][] keyboardKeys)
		{
			// Buttons are recreated from scratch. Letter rows come first, each 48 px below the
			// last; then shift and backspace flank the third row, and ctrl, space and return fill
			// a fourth row at y = 144.
			buttons.Clear();
			int y = 0;

			foreach (string[] line in keyboardKeys)
			{
				BuildLine(y, line);
				y += keyHeight;
			}

			// Shift and backspace are 3*48/2+2 = 74 px wide, at x = 0 and x = 480 - 74 = 406; on a
			// 480 px panel ctrl, space and return take 120, 240 and 120 px.
			shiftKey	= CreateButton(0, 2 * keyHeight, 3 * keyHeight / 2 + 2, "shft", true);
			backSpaceKey = CreateButton(Width - (3 * keyHeight / 2 + 2), 2 * keyHeight, 3 * keyHeight / 2 + 2, "bsp", true);
			spaceKey	= CreateButton(Width/4, 3 * keyHeight, Width/2, "", false);
			ctrlKey		= CreateButton(0, 3 * keyHeight, Width/4, ".?123", true);
			returnKey	= CreateButton(Width - Width/4, 3 * keyHeight, Width/4, "return", true);

			returnKey.Character = "\n";
			backSpaceKey.Character = "\b";
			Flags = ControlFlags.IgnoreChildClipping;
		}

		void BuildLine(int y, string[] line)
		{
			// Centres the row: 10 keys give x = (480 - 480)/2 = 0, 9 keys start at 24, and 7 keys
			// at 72.
			int x = (Width - line.Length * keyWidth)/2;

			foreach (string l in line)
			{
				CreateButton(x, y, keyWidth, l, false);
				x += keyWidth;
			}
		}

		private KeyButton CreateButton(int x, int y, int w, string text, bool isSystem)
		{
			// Every key is moved down 8 px, so the fourth row spans y = 152 to 200 inside the 224
			// px panel.
			y += 8;

			KeyButton b = new KeyButton
			{ 
				Bounds		= new Rectangle(x, y, w, keyHeight),
				IsSystem	= isSystem,
				Characters	= text
			};

			buttons.Add(b);
			return b;
		}

		protected override void OnLayout()
		{
			if (CheckFlag(InvalidationFlag.Color))
			{
				background.Colors = ColorUtil.CreateGradientColor(color);
			}

			if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Margin))
			{
				// The background extends 4 px past each side edge.
				background.Bounds = ScaledRect(-4, 0, Width + 8, Height);
			}

			base.OnLayout();
		}

		void DetermineKey(Point point)
		{
			KeyButton btn = null;

			// The first key whose bounds contain the client point wins; a point over no key clears
			// the selection.
			foreach (KeyButton b in buttons)
			{
				if (b.Bounds.Contains(point))
				{
					btn = b;
					break;
				}
			}

			SelectedButton = btn;
		}

		protected override void OnVisibleChanged()
		{
			if (!Visible)
			{
				ShiftState = 0;
			} 

			base.OnVisibleChanged();
		}

		void SendKey()
		{
			KeyButton b = SelectedButton;

			if (b != null)
			{
				if (b == spaceKey)
				{
					ViewArea.Current.MessageServer.KeyPress(' ');
				}
				else if (b == shiftKey)
				{
					// Shift toggles between 0 and 1; from 2 or 3 it returns to 0.
					ShiftState = ShiftState != 0 ? 0 : 1;
				}
				else if (b == ctrlKey)
				{
					// The '.?123' key moves 0 or 1 to 2, 2 to 3, and anything else back to 0.
					switch (ShiftState)
					{
						case 0:
						case 1:
							ShiftState = 2;
							break;

						case 2:
							ShiftState = 3;
							break;
						
						default:
							ShiftState = 0;
							break;
					}
				}
				else 
				{
					b.KeyPress();

					// State 1 lasts for one key only; states 2 and 3 persist until changed.
					if (ShiftState == 1)
					{
						ShiftState = 0;
					}

					SetShift();
				}
			}
		}

		void SetShift()
		{
			for (int i = 0; i < buttons.Count; ++i)
			{
				((KeyButton)buttons[i]).ShiftState = shiftState;
			}
		}

		public void OnMouseDown(MouseDownEventArgs e)
		{
			if (!e.Handled)
			{
				e.Handled = true;
				DetermineKey(e.ScreenToClient(e.Position));
			}
		}

		public void OnMouseUp(MouseUpEventArgs e)
		{
			if (!e.Handled)
			{
				SendKey();
				SelectedButton = null;
				// Releasing sends the selected key, clears the selection and turns off
				// double-click handling for this release.
				e.AllowDoubleClick = false;
				e.Handled = true;
			}
		}

		public void OnMouseClick(MouseClickEventArgs e)
		{
			if (!e.Handled)
			{
				e.Handled = true;
				SelectedButton = null;
			}
		}

		public void OnMouseMove(MouseMoveEventArgs e)
		{
			if (!e.Handled)
			{
				e.Handled = true;
				// Dragging updates the selected key as the pointer moves, so the key sent on
				// release is the last one under the pointer.
				DetermineKey(e.ScreenToClient(e.Position));
			}
		}

		public void OnGotFocus() {}
		public void OnLostFocus() {}

		public bool IsFocused
		{
			get
			{
				return false;
			}
		}

		public void OnScroll(ScrollEventArgs e)
		{
			e.Handled = true;
			e.Cancel = true;
		}

		public void OnBeginScrollData(BeginScrollEventArgs e)
		{
			e.Handled = true;
			e.Cancel = true;
		}

		public void OnEndScrollData(EndScrollEventArgs e)
		{
			e.Handled = true;
		}

		public UniversalSkin Skin
		{
			get
			{
				if (skin == null)
				{
					skin = new UniversalSkin();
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
	
		}

		public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
		{
			skinName		= SkinName;
			SkinContainer	= Container;
			Skin			= (UniversalSkin) SkinContainer.Skin(skinName);
		}
	}

	/// <summary>
	/// A label with a half-alpha white background listed ahead of the label's own visuals; OnLayout
	/// keeps the background the same size as the label.
	/// </summary>
	internal class InternalToolTip : Label
	{
		BackgroundVisual background;

		public InternalToolTip()
		{
            background = new BackgroundVisual
			{ 
				Colors = Renderer.Utils.ColorUtil.SingleColor(Renderer.Utils.ColorUtil.AlphaColor(Color.White, 128))
			};
		}

		protected override void OnLayout()
		{
			background.Size = Size;
			base.OnLayout();
		}

		IEnumerable<Visual> GetBaseVisuals()
		{
			return base.Visuals;
		}

		public override IEnumerable<Visual> Visuals
		{
			get
			{
				yield return background;

				foreach (Visual v in GetBaseVisuals())
				{
					yield return v;
				}
			}
		}

		protected override void ApplySkin()
		{
			base.ApplySkin();
			background.Texture = Skin.Background;
		}
	}
}
