/*
 * Settings window built on a big form: Save and Cancel sit on the toolbar, and a tab pager holds
 * the pages. The constructor hooks the toolbar handlers, mounts the pager (inside a texture border
 * when the skin has one), lays out and builds the pages under a wait cursor. OnShown lays out
 * again and, on a first run, offers help once per form. Size changes also trigger a new layout.
 */
using Renderer.BaseObjects.Controls.Forms;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using SharedState;
using System;

namespace Reminders
{
    partial class SettingsForm : BigWindow
    {
        private const int LabelWidth = 140;

        public delegate void SettingsCallback(SettingsForm sender);

        public enum SettingsPage
        {
            Main,
            Reminder,
            Tasks,
            Register
        }

        private SettingsCallback callback;
        private AppConfig config;

        private Renderer.Controls.TouchLabelValue valueLabel1;
        private TouchTabBar tabBar1, tabBar2;
        private TouchCheckBox checkBox1, checkBox2, checkBox3;
        private TouchLabelValue valueLabel2;
        private TouchCheckBox checkBox4, checkBox5;
        private TouchLabelValue valueLabel3;
        private TouchLabelValue valueLabel4;
        private TouchCheckBox checkBox6, checkBox7;
        private TouchLabelValue valueLabel5;
        private TouchCheckBox checkBox8;
        private TouchLabelValue valueLabel6, valueLabel7;
        private Renderer.Controls.Button button;
        private TabPager pager = new TabPager();
        private TextureDecorator pagerDecorator;
        private ScrollInputDialog inputDialog;
        private bool helpShown;

        /// <summary>
        /// Starts as Cancel, so closing the form any way other than a successful save reports
        /// Cancel.
        /// </summary>
        public DialogResult Result = DialogResult.Cancel;


        public SettingsForm(FormBaseSkin formSkin) : base(formSkin, SharedRenderState.Context.GetString("Settings.Caption"))
        {
            // The wait cursor covers page construction; the finally block restores it even if
            // initialization throws.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                toolbar.LeftButton.Text = SharedRenderState.Context.GetString("Menu.Save");
                toolbar.RightButton.Text = SharedRenderState.Context.GetString("Common.Cancel");

                toolbar.ShowKeyboardButton = false;
                toolbar.Vibrator = AppState.Vibrator;

                toolbar.RightButton.Click += new EventHandler(OnCancelClick);
                toolbar.LeftButton.Click += new EventHandler(OnSaveClick);
                toolbar.KeyboardClick += new EventHandler(OnKeyboardClick);

                // initialize tab pager layout
                TabPagerSkin skin = (TabPagerSkin)AppState.Skins.Skin("pager");
                // With a border the pager gets a margin equal to the skin's inner border margin
                // and is added wrapped in the decorator; without one it is added directly.
                if (skin.Border != null)
                {
                    pagerDecorator = new TextureDecorator(skin.Border);
                    pagerDecorator.Color = skin.BackgroundColor;
                    pager.Margin = new Renderer.Controls.Margin(skin.InBorderMargin);

                    pagerDecorator.Control = pager;
                    Controls.Add(pagerDecorator);
                }
                else
                {
                    Controls.Add(pager);
                }


                // Layout runs before the pages are built, so the pager has its size when
                // InitializePages fills it.
                UpdateLayout();
                InitializePages();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        protected override void OnShown()
        {
            base.OnShown();

            UpdateLayout();

            // The help question appears only on a first run and only on the first OnShown of this
            // form, because helpShown is set right after; the two question strings are joined with
            // a blank line.
            if (config.FirstRun && !helpShown)
            {
                ConfirmDialog.Show(
                    (FormBaseSkin)AppState.Skins["dialog"],
                    AppState.Vibrator,
                    SharedRenderState.Context.GetString("Help.Help"),
                    SharedRenderState.Context.GetString("Help.Question1") + "\r\n\r\n" + SharedRenderState.Context.GetString("Help.Question2"),
                    SharedRenderState.Context.GetString("Common.Yes"),
                    SharedRenderState.Context.GetString("Common.No"),
                    new DialogResultEventHandler(this.OnHelpAnswer));
            }

            helpShown = true;
        }

        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();
            UpdateLayout();
        }

    }
}
