/*
 * Builds the editor screen for a free-standing event: a caption strip, a two-button toolbar, and a
 * list view that fills the space between them. The list holds rows for name, description, date,
 * image and icon, plus two check boxes. Each value row has its own button, and the button's
 * ButtonClick goes to a row-specific handler. The image and icon rows also report ValueChanged. Ok
 * goes to zapisz_Click and Cancel to anuluj_Click. The field values are not set here; ShowValues
 * is attached to Shown, so it runs once the window appears.
 */
using Resources;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.OGL1Engine;
using SharedState;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WindowsMobile.Led;

namespace Reminders
{
	internal partial class EventEditorWindow : Window
	{
		/// <summary>
		/// Width in pixels of the label column, shared by all value rows so that their values line
		/// up in one column.
		/// </summary>
		private const int TextColumnWidth = 140;
		private global::Renderer.Controls.ListView listView;
		private MainMenuToolbar menuToolbar;
		private TouchLabelValue captionLabel;
		private ScrollInputDialog inputDialog;
		private ImageValue imageValue;
		private TouchLabelValue nameValue;
		private TouchLabelValue descriptionValue;
		private TouchLabelValue dateValue;
		private ImageValue iconValue;
		private TouchCheckBox showCounterCheckBox;
		private TouchCheckBox showZodiacCheckBox;
		private EventData eventData;
		private DateTime selectedDate;
		/// <summary>
		/// Starts as Cancel and keeps that value unless other code assigns it.
		/// </summary>
		public global::Renderer.Controls.Classes.DialogResult Result = global::Renderer.Controls.Classes.DialogResult.Cancel;
		public bool IsModified;
		public UnlinkedEvent EditedEvent;
		public EventEditorWindow()
		{
			// The wait cursor covers the whole build, and the finally block puts the default
			// cursor back even if a skin cast or lookup throws.
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// The caption skin is read once so that its Border can decide between a bordered
				// caption and a plain one.
				TouchLabelValueSkin touchLabelValueSkin = (TouchLabelValueSkin)AppState.Skins.Skin("windowcaption");
				this.captionLabel = new TouchLabelValue();
				this.captionLabel.SetSkinInfo(AppState.Skins, "windowcaption");
				this.captionLabel.ValueAligment = Alignment.MiddleCenter;
				this.captionLabel.Value = SharedRenderState.Context.GetString("Editor.SpecialUnlinkedEditor");
				// With a border texture, the caption sits inside a full-width TextureDecorator
				// that uses the skin's in-border margin. Without one, the label gets the bounds
				// itself. Either way captionLabel.Height becomes the top offset of the list below.
				if (touchLabelValueSkin.Border != null)
				{
					TextureDecorator textureDecorator = new TextureDecorator(touchLabelValueSkin.Border);
					textureDecorator.Bounds = new Rectangle(0, 0, base.Screen.Width, this.captionLabel.Height);
					textureDecorator.Color = touchLabelValueSkin.BackgroundColor;
					this.captionLabel.Margin = new Margin(touchLabelValueSkin.InBorderMargin);
					textureDecorator.Control = this.captionLabel;
					base.Controls.Add(textureDecorator);
				}
				else
				{
					this.captionLabel.Bounds = new Rectangle(0, 0, base.Screen.Width, this.captionLabel.Height);
					base.Controls.Add(this.captionLabel);
				}
				ToolbarBaseSkin toolbarBaseSkin = (ToolbarBaseSkin)AppState.Skins.Skin("mainmenutoolbar");
				// The toolbar is built before the list because the list's height subtracts
				// menuToolbar.Height.
				this.menuToolbar = new MainMenuToolbar((Vibration)null)
				{
					Color = Color.Black
				};
				this.menuToolbar.Vibrator = AppState.Vibrator;
				base.Toolbar = this.menuToolbar;
				this.menuToolbar.SetSkinInfo(AppState.Skins, "mainmenutoolbar");
				this.menuToolbar.LeftButton.Text = SharedRenderState.Context.GetString("Common.Ok");
				this.menuToolbar.RightButton.Text = SharedRenderState.Context.GetString("Common.Cancel");
				// The right button cancels and the left button saves.
				this.menuToolbar.RightButton.Click += new EventHandler(this.anuluj_Click);
				this.menuToolbar.LeftButton.Click += new EventHandler(this.zapisz_Click);
				ContactItemSkin listItemSkin = (ContactItemSkin)AppState.Skins.Skin("listitem");
				this.listView = new global::Renderer.Controls.ListView
				{
					Color = listItemSkin.BackgroundColor
				};
				if (listItemSkin.GetBorder() != null)
				{
					TextureDecorator textureDecorator = new TextureDecorator(listItemSkin.GetBorder());
					// The list fills the space between caption and toolbar. For example, with a
					// screen 320 high, a toolbar 40 high and a caption 30 high, the list starts at
					// y 30 and is 250 high.
					textureDecorator.Bounds = new Rectangle(0, this.captionLabel.Height, base.Screen.Width, base.Screen.Height - this.menuToolbar.Height - this.captionLabel.Height);
					textureDecorator.Color = listItemSkin.BackgroundColor;

					this.listView.Margin = new Margin(listItemSkin.ListMargin);
					textureDecorator.Control = this.listView;
					base.Controls.Add(textureDecorator);
				}
				else
				{
					this.listView.Bounds = new Rectangle(0, this.captionLabel.Height, base.Screen.Width, base.Screen.Height - this.menuToolbar.Height - this.captionLabel.Height);
					base.Controls.Add(this.listView);
				}
				UniversalSkin universalSkin = (UniversalSkin)AppState.Skins.Skin("containeritem");
				TouchLabelValueSkin valueItemSkin = (TouchLabelValueSkin)AppState.Skins.Skin("valueitem");
				// Row height defaults to 100 pixels and takes the value-item skin's Height only
				// when that is positive. Every row added below uses this height.
				int rowHeight = 100;
				if (valueItemSkin.Height > 0)
				{
					rowHeight = valueItemSkin.Height;
				}
				this.nameValue = new TouchLabelValue();
				this.nameValue.Text = SharedRenderState.Context.GetString("Editor.Name");
				this.nameValue.HorizontalMargin = 15;
				this.nameValue.TextWidth = TextColumnWidth;
				this.nameValue.Skin = valueItemSkin;
				// Each value row gets its own Button instance. The skins differ ("KeyboardBtn",
				// "DateEditBtn", "ImageBtn"), but every button is added under the key "keyboard".
				global::Renderer.Controls.Button touchButton = new global::Renderer.Controls.Button
				{
					Vibrator = AppState.Vibrator,
					IconAligment = Alignment.MiddleCenter,
					NotifyLongMouseDown = false
				};
				touchButton.Skin = (ButtonBaseSkin)AppState.Skins.Skin("KeyboardBtn");
				this.nameValue.AddButton("keyboard", touchButton);
				// Tapping the name row's button calls EditName.
				this.nameValue.ButtonClick += new TouchLabelValue.ButtonClickHandler(this.EditName);
				// Rows are wrapped in container items with a transparent highlight, so a tap does
				// not tint the row. Rows appear on screen in the order they are added.
				this.listView.Items.Add(new ListViewContainerItem(this.nameValue)
				{
					Height = rowHeight,
					HighlightedColor = Color.Transparent
				});
				this.descriptionValue = new TouchLabelValue();
				this.descriptionValue.Text = SharedRenderState.Context.GetString("Editor.Description");
				this.descriptionValue.HorizontalMargin = 15;
				this.descriptionValue.TextWidth = TextColumnWidth;
				this.descriptionValue.Skin = valueItemSkin;
				global::Renderer.Controls.Button touchButton2 = new global::Renderer.Controls.Button
				{
					Vibrator = AppState.Vibrator,
					IconAligment = Alignment.MiddleCenter,
					NotifyLongMouseDown = false
				};
				touchButton2.Skin = (ButtonBaseSkin)AppState.Skins.Skin("KeyboardBtn");
				this.descriptionValue.AddButton("keyboard", touchButton2);
				this.descriptionValue.ButtonClick += new TouchLabelValue.ButtonClickHandler(this.EditDescription);
				this.listView.Items.Add(new ListViewContainerItem(this.descriptionValue)
				{
					Height = rowHeight,
					HighlightedColor = Color.Transparent
				});
				this.dateValue = new TouchLabelValue();
				this.dateValue.Text = SharedRenderState.Context.GetString("Editor.Date");
				this.dateValue.HorizontalMargin = 15;
				this.dateValue.TextWidth = TextColumnWidth;
				this.dateValue.Skin = valueItemSkin;
				global::Renderer.Controls.Button touchButton3 = new global::Renderer.Controls.Button
				{
					Vibrator = AppState.Vibrator,
					IconAligment = Alignment.MiddleCenter,
					NotifyLongMouseDown = false
				};
				touchButton3.Skin = (ButtonBaseSkin)AppState.Skins.Skin("DateEditBtn");
				this.dateValue.AddButton("keyboard", touchButton3);
				this.dateValue.ButtonClick += new TouchLabelValue.ButtonClickHandler(this.EditDate);
				this.listView.Items.Add(new ListViewContainerItem(this.dateValue)
				{
					Height = rowHeight,
					HighlightedColor = Color.Transparent
				});
				this.imageValue = new ImageValue();
				this.imageValue.Text = SharedRenderState.Context.GetString("Editor.Image");
				this.imageValue.TextAligment = Alignment.MiddleLeft;
				this.imageValue.HorizontalMargin = 15;
				this.imageValue.TextWidth = TextColumnWidth;
				// The image row copies the shared value-item skin into a new ImageValueSkin, so
				// changing the icon size does not change the shared skin. The icon is 90% of the
				// row height; for example, a row of 100 gives a 90×90 icon.
				ImageValueSkin imageValueSkin = new ImageValueSkin();
				valueItemSkin.CopyTo(imageValueSkin);
				imageValueSkin.IconHeight = Convert.ToInt32(rowHeight * 0.9);
				imageValueSkin.IconWidth = Convert.ToInt32(rowHeight * 0.9);
				this.imageValue.Skin = imageValueSkin;
				global::Renderer.Controls.Button touchButton4 = new global::Renderer.Controls.Button
				{
					Vibrator = AppState.Vibrator,
					IconAligment = Alignment.MiddleCenter,
					NotifyLongMouseDown = false
				};
				touchButton4.Skin = (ButtonBaseSkin)AppState.Skins.Skin("ImageBtn");
				this.imageValue.AddButton("keyboard", touchButton4);
				this.imageValue.ButtonClick += new TouchLabelValue.ButtonClickHandler(this.SelectImage);
				// Besides the button's SelectImage, any change to the image value calls
				// ImageChanged.
				this.imageValue.ValueChanged += new EventHandler(this.ImageChanged);
				this.listView.Items.Add(new ListViewContainerItem(this.imageValue)
				{
					Height = rowHeight,
					HighlightedColor = Color.Transparent
				});
				this.iconValue = new ImageValue();
				this.iconValue.Text = SharedRenderState.Context.GetString("Editor.Icon");
				this.iconValue.HorizontalMargin = 15;
				this.iconValue.TextWidth = TextColumnWidth;
				ImageValueSkin imageValueSkin2 = new ImageValueSkin();
				valueItemSkin.CopyTo(imageValueSkin2);
				// The icon row always uses a 32×32 icon, whatever the row height.
				imageValueSkin2.IconHeight = 32;
				imageValueSkin2.IconWidth = 32;
				this.iconValue.Skin = imageValueSkin2;
				global::Renderer.Controls.Button touchButton5 = new global::Renderer.Controls.Button
				{
					Vibrator = AppState.Vibrator,
					IconAligment = Alignment.MiddleCenter,
					NotifyLongMouseDown = false
				};
				touchButton5.Skin = (ButtonBaseSkin)AppState.Skins.Skin("ImageBtn");
				this.iconValue.AddButton("keyboard", touchButton5);
				this.iconValue.ButtonClick += new TouchLabelValue.ButtonClickHandler(this.SelectIcon);
				this.iconValue.ValueChanged += new EventHandler(this.IconChanged);
				this.listView.Items.Add(new ListViewContainerItem(this.iconValue)
				{
					Height = rowHeight,
					HighlightedColor = Color.Transparent
				});
				this.showCounterCheckBox = new TouchCheckBox();
				this.showCounterCheckBox.Vibrator = AppState.Vibrator;
				this.showCounterCheckBox.Text = SharedRenderState.Context.GetString("Editor.ShowCounter");
				this.showCounterCheckBox.HorizontalMargin = 15;
				this.showCounterCheckBox.Spacing = 10;
				// The check boxes take their skin through the "checkbox" indexer rather than
				// through Skin(...).
				this.showCounterCheckBox.Skin = (TouchCheckBoxSkin)AppState.Skins["checkbox"];
				this.listView.Items.Add(new ListViewContainerItem(this.showCounterCheckBox)
				{
					Height = rowHeight,
					HighlightedColor = Color.Transparent
				});
				this.showZodiacCheckBox = new TouchCheckBox();
				this.showZodiacCheckBox.Vibrator = AppState.Vibrator;
				this.showZodiacCheckBox.Text = SharedRenderState.Context.GetString("Editor.ShowZodiac");
				this.showZodiacCheckBox.HorizontalMargin = 15;
				this.showZodiacCheckBox.Spacing = 10;
				this.showZodiacCheckBox.Skin = (TouchCheckBoxSkin)AppState.Skins["checkbox"];
				this.listView.Items.Add(new ListViewContainerItem(this.showZodiacCheckBox)
				{
					Height = rowHeight,
					HighlightedColor = Color.Transparent
				});
				// The window background takes the toolbar skin's background color.
				base.Color = this.menuToolbar.Skin.BackgroundColor;
				// The rows are created empty here; ShowValues fills them when the window is shown.
				base.Shown += new EventHandler(this.ShowValues);
			}
			finally
			{
				// Runs on both success and exception.
				Cursor.Current = Cursors.Default;
			}
		}
	}
}
