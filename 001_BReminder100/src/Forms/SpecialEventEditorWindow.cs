/*
 * Builds the special event editor window: a centred localized caption at the top, a toolbar at the
 * bottom with OK on the left and Cancel on the right, and a list view between them. The list holds
 * an icon label, name and date rows with edit buttons, an icon picker row and two check boxes. OK
 * calls zapisz_Click, Cancel calls anuluj_Click, and the row buttons call EditName, EditDate and
 * SelectIcon. No row values are set here; ShowValues is attached to Shown and runs when the window
 * is displayed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using Renderer;
using Renderer.Controls;
using Renderer.OGL1Engine;
using Renderer.BaseObjects;
using Renderer.BaseObjects.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using SharedState;



namespace Reminders
{
    partial class SpecialEventEditorWindow : Renderer.Controls.Window
    {
        /// <summary>
        /// Passed as TextWidth to the name, date and icon rows, so all three labels take the same
        /// width and their values start in one column.
        /// </summary>
        private const int dLabelWidth= 140;

        public bool IsChanged = false;
        public ContactEntry Model;
        public SpecialEvent Options;

        private ListView listView1;
        
        private MainMenuToolbar mainmenutoolbar;

        private TouchLabelValue tlvCaption;
        private ScrollInputDialog sidDate;
        private TouchIconicLabel tilIcon;
        private TouchLabelValue tlvName;
        private TouchLabelValue tlvDate;
        private ImageValue ivPicture;
        private TouchCheckBox tcbShowCounter;
        private TouchCheckBox tcbShowZodiac;

        /// <summary>
        /// Starts as Cancel, and the constructor never changes it.
        /// </summary>
        public Renderer.Controls.Classes.DialogResult Result = Renderer.Controls.Classes.DialogResult.Cancel;
        private EventData eventData;
        private DateTime _timeLastLongTextEdit;

        public SpecialEventEditorWindow()
        {
            // Set before the try block, so the finally block restores the default cursor even if a
            // skin cast or any control setup throws.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            try 
            {
                // Each skin lookup is cast to a concrete skin type. A skin of another type throws
                // InvalidCastException, and the cursor is still reset on the way out.
                TouchLabelValueSkin touchlabelvalueskin = (TouchLabelValueSkin)AppState.Skins.Skin("windowcaption");
                tlvCaption = new TouchLabelValue();
                tlvCaption.SetSkinInfo(AppState.Skins, "windowcaption");
                tlvCaption.ValueAligment = Alignment.Center;
                tlvCaption.Value= SharedRenderState.Context.GetString("Editor.SpecialEventEditor");

                // With a border in the caption skin, the caption is hosted in a TextureDecorator
                // that carries the bounds, background colour and inner margin. Without a border,
                // the caption takes the bounds itself.
                if (touchlabelvalueskin.Border != null)
                {
                    TextureDecorator textureDecorator = new TextureDecorator(touchlabelvalueskin.Border);
                    // The caption's Height is read after SetSkinInfo. It sets the height of the
                    // top strip and also where the list area begins.
                    textureDecorator.Bounds = new Rectangle(0, 0, Screen.Width, tlvCaption.Height);
                    textureDecorator.Color = touchlabelvalueskin.BackgroundColor;
                    tlvCaption.Margin = new Renderer.Controls.Margin(touchlabelvalueskin.InBorderMargin);
                    textureDecorator.Control = tlvCaption;
                    Controls.Add(textureDecorator);
                }
                else
                {
                    tlvCaption.Bounds = new Rectangle(0, 0, Screen.Width, tlvCaption.Height);
                    Controls.Add(tlvCaption);
                }

                ToolbarBaseSkin toolbarSkin = (ToolbarBaseSkin)AppState.Skins.Skin("mainmenutoolbar");

                // Built with a null vibration object, then given the shared AppState.Vibrator
                // through the Vibrator property.
                mainmenutoolbar = new MainMenuToolbar((WindowsMobile.Led.Vibration)null);
                mainmenutoolbar.Color = Color.Black;
                mainmenutoolbar.Vibrator = AppState.Vibrator;
                // Assigned as the window toolbar before it is skinned. Its Height is read below to
                // size the list area.
                Toolbar = mainmenutoolbar;
                mainmenutoolbar.SetSkinInfo(AppState.Skins, "mainmenutoolbar");
                mainmenutoolbar.LeftButton.Text = SharedRenderState.Context.GetString("Common.Ok");
                mainmenutoolbar.RightButton.Text = SharedRenderState.Context.GetString("Common.Cancel");
                mainmenutoolbar.RightButton.Click += new EventHandler(anuluj_Click);
                mainmenutoolbar.LeftButton.Click += new EventHandler(zapisz_Click);


                ContactItemSkin listItemSkin = (ContactItemSkin)AppState.Skins.Skin("listitem");

                listView1 = new ListView();
                listView1.Color = listItemSkin.BackgroundColor;

                if (listItemSkin.GetBorder() != null)
                {
                    TextureDecorator textureDecorator2 = new TextureDecorator(listItemSkin.GetBorder());
                    // The list fills what the caption and toolbar leave. For example, a 320-pixel
                    // screen with a 40-pixel caption and a 50-pixel toolbar gives a list starting
                    // at y=40 that is 230 pixels tall.
                    textureDecorator2.Bounds = new Rectangle(0, tlvCaption.Height, Screen.Width, Screen.Height - mainmenutoolbar.Height - tlvCaption.Height);
                    textureDecorator2.Color = listItemSkin.BackgroundColor;
                    listView1.Margin = new Renderer.Controls.Margin(listItemSkin.ListMargin);
                    textureDecorator2.Control = listView1;
                    Controls.Add(textureDecorator2);
                }
                else
                {
                    listView1.Bounds = new Rectangle(0, tlvCaption.Height, Screen.Width, Screen.Height - mainmenutoolbar.Height - tlvCaption.Height);
                    Controls.Add(listView1);
                }

                {
                    UniversalSkin containerItemSkin = (UniversalSkin)AppState.Skins.Skin("containeritem");
                    TouchLabelValueSkin valueItemSkin = (TouchLabelValueSkin)AppState.Skins.Skin("valueitem");
                    // Row height falls back to 100 unless the valueitem skin gives a positive
                    // Height. A skin Height of 0 keeps 100, while a Height of 64 gives 64. The
                    // same value sizes every row and the square top icon.
                    int iconHeight = 100;
                    if (valueItemSkin.Height > 0)
                        iconHeight = valueItemSkin.Height;

                    tilIcon = new TouchIconicLabel(null, "", "");
                    tilIcon.TextAligment = Alignment.Left;
                    tilIcon.canSelect = false;
                    tilIcon.Spacing = 10;

                    TouchIconicLabelSkin touchIconicLabelSkin;
                    touchIconicLabelSkin = new TouchIconicLabelSkin();
                    // The container skin is copied into a new TouchIconicLabelSkin, so the icon
                    // size set here applies only to this label and not to the shared containeritem
                    // skin.
                    containerItemSkin.CopyTo(touchIconicLabelSkin);
                    touchIconicLabelSkin.IconHeight = iconHeight;
                    touchIconicLabelSkin.IconWidth = iconHeight;
                    tilIcon.Skin = touchIconicLabelSkin;

                    // Each row is wrapped in a ListViewContainerItem of height iconHeight with a
                    // transparent highlight colour. Rows appear in the order they are added.
                    listView1.Items.Add(new ListViewContainerItem(tilIcon) { Height = iconHeight, HighlightedColor = Color.Transparent });


                    tlvName = new TouchLabelValue();
                    tlvName.Text = SharedRenderState.Context.GetString("Editor.Name");
                    tlvName.HorizontalMargin = 15;
                    tlvName.TextWidth = SpecialEventEditorWindow.dLabelWidth;
                    tlvName.Skin = valueItemSkin;

                    Button KeyboardButton = new Button();
                    KeyboardButton.Vibrator = AppState.Vibrator;
                    KeyboardButton.IconAligment = Alignment.Center;
                    KeyboardButton.NotifyLongMouseDown = false;

                    KeyboardButton.Skin = (ButtonBaseSkin)AppState.Skins.Skin("KeyboardBtn");
                    // The name, date and icon rows all register their button under the name
                    // keyboard. Only the button skins and the click handlers differ between them.
                    tlvName.AddButton("keyboard", KeyboardButton);
                    tlvName.ButtonClick += new TouchLabelValue.ButtonClickHandler(EditName);

                    listView1.Items.Add(new ListViewContainerItem(tlvName) { Height = iconHeight, HighlightedColor = Color.Transparent });

                    tlvDate = new TouchLabelValue();
                    tlvDate.Text = SharedRenderState.Context.GetString("Editor.Date");
                    tlvDate.HorizontalMargin = 15;
                    tlvDate.TextWidth = SpecialEventEditorWindow.dLabelWidth;
                    tlvDate.Skin = valueItemSkin;

                    // The KeyboardButton variable is reused for a new Button, while the name row
                    // keeps the first instance.
                    KeyboardButton = new Button();
                    KeyboardButton.Vibrator = AppState.Vibrator;
                    KeyboardButton.IconAligment = Alignment.Center;
                    KeyboardButton.NotifyLongMouseDown = false;

                    KeyboardButton.Skin = (ButtonBaseSkin)AppState.Skins.Skin("DateEditBtn");
                    tlvDate.AddButton("keyboard", KeyboardButton);
                    tlvDate.ButtonClick += new TouchLabelValue.ButtonClickHandler(EditDate);

                    listView1.Items.Add(new ListViewContainerItem(tlvDate) { Height = iconHeight, HighlightedColor = Color.Transparent });

                    ivPicture = new ImageValue();
                    ivPicture.Text = SharedRenderState.Context.GetString("Editor.Icon");
                    ivPicture.HorizontalMargin = 15;
                    ivPicture.TextWidth = SpecialEventEditorWindow.dLabelWidth;

                    ImageValueSkin imageValueSkin;
                    imageValueSkin = new ImageValueSkin();
                    // The value item skin is copied into a new ImageValueSkin with a fixed 32 by
                    // 32 icon that does not depend on iconHeight.
                    valueItemSkin.CopyTo(imageValueSkin);
                    imageValueSkin.IconHeight = 32;
                    imageValueSkin.IconWidth = 32;
                    ivPicture.Skin = imageValueSkin;

                    Button IconChangeButton = new Button();
                    IconChangeButton.Vibrator = AppState.Vibrator;
                    IconChangeButton.IconAligment = Alignment.Center;
                    IconChangeButton.NotifyLongMouseDown = false;

                    IconChangeButton.Skin = (ButtonBaseSkin)AppState.Skins.Skin("ImageBtn");
                    ivPicture.AddButton("keyboard", IconChangeButton);
                    // ImageValue raises ButtonClick with the TouchLabelValue handler type. Tapping
                    // its button calls SelectIcon, and a change of its value calls IconChanged.
                    ivPicture.ButtonClick += new TouchLabelValue.ButtonClickHandler(SelectIcon);
                    ivPicture.ValueChanged += new EventHandler(IconChanged);

                    listView1.Items.Add(new ListViewContainerItem(ivPicture) { Height = iconHeight, HighlightedColor = Color.Transparent });

                    tcbShowCounter = new TouchCheckBox();
                    tcbShowCounter.Vibrator = AppState.Vibrator;
                    tcbShowCounter.Text = SharedRenderState.Context.GetString("Editor.ShowCounter");
                    tcbShowCounter.HorizontalMargin = 15;
                    tcbShowCounter.Spacing = 10;
                    // Both check boxes share the checkbox skin, fetched through the skin
                    // collection's indexer.
                    tcbShowCounter.Skin = (TouchCheckBoxSkin)AppState.Skins["checkbox"];
                    listView1.Items.Add(new ListViewContainerItem(tcbShowCounter) { Height = iconHeight, HighlightedColor = Color.Transparent });

                    tcbShowZodiac = new TouchCheckBox();
                    tcbShowZodiac.Vibrator = AppState.Vibrator;
                    tcbShowZodiac.Text = SharedRenderState.Context.GetString("Editor.ShowZodiac");
                    tcbShowZodiac.HorizontalMargin = 15;
                    tcbShowZodiac.Spacing = 10;
                    tcbShowZodiac.Skin = (TouchCheckBoxSkin)AppState.Skins["checkbox"];
                    listView1.Items.Add(new ListViewContainerItem(tcbShowZodiac) { Height = iconHeight, HighlightedColor = Color.Transparent });


                }


                // The window background takes the toolbar skin colour, which is read after
                // SetSkinInfo has applied that skin.
                Color = mainmenutoolbar.Skin.BackgroundColor;


                Shown += new EventHandler(ShowValues);

            }
            finally
            {
                
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

    }

}
