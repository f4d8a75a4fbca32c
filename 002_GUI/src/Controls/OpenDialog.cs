/*
 * Full-screen picker for files or a folder, made of a caption, a tab bar of filters, a list of
 * directory entries and a toolbar whose left button selects and right button cancels. SelectFile,
 * SelectFiles and SelectFolder set the mode flags, list the current Path and show the window.
 * Clicks on list items either navigate (the ".." entry and directories) or select. FillList
 * rebuilds the list on a worker thread while the calling thread keeps the busy indicator ticking.
 * The outcome is left in Result and passed to the handler given to the Select method, and
 * SelectedItem or SelectedItems read back the Ids of the selected labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Renderer.Animations;
using Renderer.Controls.Classes;
using System.IO;
using Renderer.Utils;
using System.Drawing;
using Renderer.Controls.Base;
using WindowsMobile.Led;
using System.Threading;

namespace Renderer.Controls
{
    public class OpenDialog : Window
    {

        /// <summary>
        /// Called with the dialog and its Target once the user selects or cancels; read Result to
        /// tell which.
        /// </summary>
        public delegate void SelectingDoneHandler(OpenDialog sender, object Target);

        TouchLabelValue caption;
        TouchTabBar cbxFilter;
        ListView list;
        MainMenuToolbar toolbar;
        private bool MultiSelectEnabled;
        private TextureDecorator listdecorator;
        private TextureDecorator combodecorator;
        private SelectingDoneHandler onDone;
        /// <summary>
        /// Directory the user is browsing; the lowercase path field holds what FillList last passed
        /// on, and FillListItems reads both.
        /// </summary>
        private string Path;

        

        private string fListSkinName;
        private string fCaptionSkinName;
        private string fComboSkinName;

        /// <summary>
        /// Caller-supplied object handed back unchanged to the done handler.
        /// </summary>
        public object Target;

        public DialogResult Result = DialogResult.Cancel;

        /// <summary>
        /// Id of the directory clicked last; in folder mode a directory opens only on a second
        /// click on the same entry, and the first click just enables Select.
        /// </summary>
        private string LastClickedDir;

        /// <summary>
        /// Backed by the filter tab bar's visibility, so file listing and filters go together; a
        /// change redoes the layout so the list takes or gives up the bar's space.
        /// </summary>
        public bool listFiles
        {
            get
            {
                return cbxFilter.Visible;

            }
            set
            {
                if(value != cbxFilter.Visible)
                {
                    cbxFilter.Visible = value;
                    OnSizeChanged();
                }
            }
        }

        public bool canSelectDirectory;


        public List<string> SelectedItems
        {
            get
            {
                List<string> selectedItems = new List<string>();
                // Every list item is cast to ListViewIconicLabel; each label's Id is the path it
                // was created with in FillListItems.
                foreach (ListViewIconicLabel label in this.list.Items)
                {
                    if (label.IconicLabel.Selected)
                    {
                        selectedItems.Add(label.IconicLabel.Id.ToString());
                    }
                }
                return selectedItems;
            }
        }

        public string SelectedItem
        {
            get
            {
                foreach (ListViewIconicLabel label in this.list.Items)
                {
                    if (label.IconicLabel.Selected)
                    {
                        return label.IconicLabel.Id.ToString();
                    }
                }
                // Empty string when nothing is selected; otherwise the first selected item in list
                // order.
                return "";
            }
        }

        private string sfilter;
        public string Filter
        {
            get
            {
                return sfilter;
            }
            set
            {
                // Assigning the same string again leaves the tabs and their selection untouched.
                if (sfilter != value)
                {
                    sfilter = value;
                    // The string alternates names and patterns: "All files (*.*)|*.*" gives one
                    // tab named "All files (*.*)" whose patterns are ["*.*"]. A trailing name
                    // without a pattern is dropped by the i + 1 test.
                    string[] array = sfilter.Split('|');
                    int i = 0;
                    this.cbxFilter.Clear();
                    while (i + 1 < array.Length)
                    {
                        FilterElement element = new FilterElement(array[i], array[i + 1]);
                        this.cbxFilter.Add(element.Name, element);
                        i += 2;
                    }
                    FilterIndex = 0;
                }
            }
        }
        public int FilterIndex
        {
            get
            {
                return cbxFilter.SelectedTabIndex;
            }
            set
            {
                // Any exception from the tab bar is ignored, so the selection stays wherever the
                // tab bar left it.
                try
                {
                    cbxFilter.SelectedTabIndex = value;
                }
                catch { }

            }
        }

        public bool ShouldMaximized;


        private string path = "";

        public Vibration Vibrator;


        enum ItemType
        {
            up,dir,storage
        }

        private void list_ItemClicked(object sender, ItemEventArgs e)
        {
            // A click that hit no item disables Select.
            if (e.Item == null)
            {
                toolbar.LeftButton.Enabled = false;
                return;
            }
            TouchIconicLabel label = ((ListViewIconicLabel)e.Item).IconicLabel;

            // ".." goes one level up by cutting at the last backslash: "\Card\Music" becomes
            // "\Card", and "\Card" becomes "" and then root "\". From root it goes to "", the
            // level that in folder mode lists only the Root entry.
            if (label.TypeKey == ".up")
            {
                if (Path == "\\")
                    Path = "";
                else
                {
                    Path = Path.Substring(0, Path.LastIndexOf('\\'));
                    if (Path == "")
                        Path = "\\";

                }
                // Forgetting the last clicked directory means a directory in the new listing needs
                // both clicks again in folder mode.
                LastClickedDir = "";
                FillList(Path);

                return;
            }
            if (label.TypeKey == ".dir" || label.TypeKey == ".storage")
            {
                // In file mode one click opens a directory. In folder mode the first click only
                // marks it and enables Select, and a second click on the same Id opens it.
                if (!canSelectDirectory || LastClickedDir == label.Id.ToString())
                {
                    // The Root entry maps to "\". Other names are appended with one separator, so
                    // "\" plus "Music" is "\Music" and "\Music" plus "Pop" is "\Music\Pop".
                    if (label.Text == "Root")
                        Path = "\\";
                    else
                    {
                        if (Path != "\\")
                            Path += "\\";
                        Path += label.Text;
                    }
                    FillList(Path);
                }
                else
                    toolbar.LeftButton.Enabled = true;

                LastClickedDir = label.Id.ToString();


                // Single-selection modes keep only the clicked item selected.
                if (!MultiSelectEnabled)
                    ClearOtherSelections(e.Item);
                return;
            }


            if (!MultiSelectEnabled)
                ClearOtherSelections(e.Item);

            // Any other item is a file, which can be confirmed at once.
            toolbar.LeftButton.Enabled = true;
        }



        private void toolbar_KeyboardClick(object sender, EventArgs e)
        {
            // When the sender is an image button, the input panel follows its pressed state; the
            // layout is then redone for the new list height.
            ImageButton b = sender as ImageButton;

            if (b != null)
                Screen.InputPanel.Enabled = b.IsDown;

            SIP_EnabledChanged(sender, e);

        }


        /// <summary>
        /// Rebuilds the list for the lowercase path field and the selected filter, running on
        /// FillList's worker thread. EndInit closes both the early return and the normal end, and
        /// FillList calls it on I/O and access errors.
        /// </summary>
        private void FillListItems()
        {
            list.BeginInit();
            list.Items.Clear();

            // Select stays off until an item of the new listing is clicked.
            toolbar.LeftButton.Enabled = false;

            // Without a selected filter tab the list stays empty.
            if (cbxFilter.SelectedTab == null)
            {
                list.EndInit();

                return;
            }
            FilterElement Filter = (FilterElement)cbxFilter.SelectedTab.Tag;
            // Folder mode at the "" level lists just one Root entry, whose Id is "\".
            if ((path == "") && canSelectDirectory)
                list.Items.Add(new ListViewIconicLabel("\\", ".dir", "Root", canSelectDirectory));
            else
            {
                    // ".." is offered everywhere except at "\" in file mode; in folder mode it
                    // leads from "\" up to the Root level.
                    if (Path != "\\" || canSelectDirectory)
                    {
                        ListViewIconicLabel ll = new ListViewIconicLabel(null, ".up", "..", true);
                        ll.SetSkinInfo(SkinContainer, fListSkinName);
                        ll.IconicLabel.Vibrator = Vibrator;
                        list.Items.Add(ll);
                    }
                // GetDirectories returns full paths, which become the Ids, while the label text is
                // only the last segment.
                string[] subDirs = System.IO.Directory.GetDirectories(path);

                Array.Sort(subDirs);

                
                for (int i = 0; i < subDirs.Length; i++)
                {
                    ListViewIconicLabel l = new ListViewIconicLabel(subDirs[i], ".dir", System.IO.Path.GetFileName(subDirs[i]), true);
                    l.SetSkinInfo(SkinContainer, fListSkinName);
                    l.IconicLabel.Vibrator = Vibrator;
                    list.Items.Add(l);
                }
                if (listFiles)
                {
                    ArrayList elements = new ArrayList();

                    // Each comma-separated pattern of the filter is queried on its own, and all
                    // hits are merged before sorting.
                    for (int i = 0; i < Filter.Extensions.Length; i++)
                    {
                        elements.AddRange(System.IO.Directory.GetFiles(path, Filter.Extensions[i]));
                    }
                    elements.Sort();
                    for (int i = 0; i < elements.Count; i++)
                    {
                        // TypeKey is the lowercase extension without the dot, so "\Card\Song.MP3"
                        // gives "mp3" and file keys never equal the dotted ".dir", ".storage" or
                        // ".up" keys.
                        ListViewIconicLabel l = new ListViewIconicLabel(elements[i].ToString(), System.IO.Path.GetExtension(elements[i].ToString()).ToLower().TrimStart('.'), System.IO.Path.GetFileName(elements[i].ToString()), true);
                        l.SetSkinInfo(SkinContainer, fListSkinName);
                        l.IconicLabel.Vibrator = Vibrator;
                        list.Items.Add(l);
                    }
                }
            }

            list.EndInit();

        }



        private void FillList(string path)
        {
            // File mode has no Root level, so an empty path is turned into "\" in both fields.
            if (path == "" && !canSelectDirectory)
                path = Path = "\\";
            this.path = path;
            Screen.IsBusy = true;
            System.Threading.ManualResetEvent resetEvent = new System.Threading.ManualResetEvent(false);
            ThreadPriority priority = Thread.CurrentThread.Priority;
            try
            {
                // The worker ends the list's init on I/O and access errors too, and sets the event
                // after these catches so the waiting loop below can end.
                Thread Worker = new Thread(delegate()
                {
                    try
                    {
                        FillListItems();
                    }
                    catch (IOException)
                    {
                        list.EndInit();
                    }
                    catch (UnauthorizedAccessException)
                    {
                        list.EndInit();
                    }
                    resetEvent.Set();
                });

                // Both threads run at Normal priority during the fill; the caller's own priority
                // is restored in finally.
                Worker.Priority = ThreadPriority.Normal;
                System.Threading.Thread.CurrentThread.Priority = ThreadPriority.Normal;

                // Start the worker thread.


                Worker.Start();

                // Loop until the worker thread signals it is done.
                while (!resetEvent.WaitOne(40, false))
                {
                    // The calling thread checks every 40 ms and advances Screen's progress
                    // indicator between checks instead of blocking outright.
                    Screen.ProgressTimer();
                }
                // Wait until thread exits.
                Worker.Join();


            }
            finally
            {
                // Runs whether or not starting or waiting throws, so the event handle is released
                // and the priority put back.
                resetEvent.Close();
                System.Threading.Thread.CurrentThread.Priority = priority;

            }

            Screen.IsBusy = false;
        }

        /// <summary>
        /// Deselects every item other than current, compared by reference.
        /// </summary>
        private void ClearOtherSelections(ItemBase current)
        {
            foreach (ListViewIconicLabel item in list.Items)
            {
                if (!ReferenceEquals(current, item))
                    item.IconicLabel.Selected = false;
            }
        }

        public void SelectFile(object Target)
        {
            SelectFile(null, Target, null, "");
        }


        public void SelectFiles(object Target)
        {
            SelectFiles(null, Target, null, "");
        }


    

        public void SelectFolder(object Target) { SelectFolder(null, Target, null, ""); }


        /// <summary>
        /// Single-file mode: Parent gets focus back on hide, directories can't be chosen, and files
        /// are listed under the filter tabs. The list shows Path as the previous browsing left it,
        /// Result starts as Cancel, and Select stays off until a file is clicked.
        /// </summary>
        public void SelectFile(Window Parent, object Target, SelectingDoneHandler Handler, string CurrentSelection)
        {

            this.Parent = Parent;
            onDone = Handler;
            this.Target = Target;
            MultiSelectEnabled = false;
            canSelectDirectory = false;
            listFiles = true;
            cbxFilter.Visible = true;
            FillList(Path);
            Result = DialogResult.Cancel;
            toolbar.LeftButton.Enabled = false;
            OnSizeChanged();
            this.Show(TransitionMode.Show | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
        }
        /// <summary>
        /// Same as SelectFile, except that MultiSelectEnabled keeps earlier selections when another
        /// file is clicked.
        /// </summary>
        public void SelectFiles(Window Parent, object Target, SelectingDoneHandler Handler, string CurrentSelection)
        {

            this.Parent = Parent;
            onDone = Handler;
            this.Target = Target;
            MultiSelectEnabled = true;
            canSelectDirectory = false;
            listFiles = true;
            cbxFilter.Visible = true;
            FillList(Path);
            Result = DialogResult.Cancel;
            toolbar.LeftButton.Enabled = false;
            OnSizeChanged();
            this.Show(TransitionMode.Show | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
        }

        /// <summary>
        /// Folder mode: the filter tabs are hidden and only directories are listed; one click on a
        /// directory chooses it, and a second click on it opens it.
        /// </summary>
        public void SelectFolder(Window Parent, object Target, SelectingDoneHandler Handler, string CurrentSelection)
        {
            this.Parent = Parent;
            onDone = Handler;
            this.Target = Target;
            MultiSelectEnabled = false;
            canSelectDirectory = true;
            cbxFilter.Visible = false;
            listFiles = false;
            FillList(Path);
            Result = DialogResult.Cancel;
            toolbar.LeftButton.Enabled = false;
            OnSizeChanged();
            this.Show(TransitionMode.Show | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
        }

        /// <summary>
        /// Hide is called first, then the handler runs with Result already Cancel.
        /// </summary>
        private void mnuCancel_Click(object sender, EventArgs e)
        {
            Result = DialogResult.Cancel;
            this.Hide(TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
            if (onDone != null)
                onDone(this, Target);
        }
        /// <summary>
        /// Same order as cancel, with Result set to OK so the handler can read SelectedItem or
        /// SelectedItems.
        /// </summary>
        private void mnuSelect_Click(object sender, EventArgs e)
        {
            Result = DialogResult.OK;
            this.Hide(TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
            if (onDone != null)
                onDone(this, Target);
        }

        public string CaptionText { set { caption.Value = value; } }
        public string SelectText { set { toolbar.LeftButton.Text = value; } }
        public string CancelText { set { toolbar.RightButton.Text = value; } }
        /// <summary>
        /// Builds caption, filter tabs, toolbar and list from the named skins; the list skin must
        /// be a TouchIconicLabelSkin or the cast throws. Input panel change events resize the list
        /// when the soft keyboard appears or goes.
        /// </summary>
        public OpenDialog(UniversalSkinContainer Skin, string ListSkinName, string CaptionSkinName, string ComboSkinName, string ToolbarSkinName, Vibration vibrator)
        {
            Vibrator = vibrator;
            

            SkinContainer = Skin;

            fListSkinName = ListSkinName;
            fCaptionSkinName = CaptionSkinName;
            fComboSkinName = ComboSkinName;

            TouchIconicLabelSkin skin = (TouchIconicLabelSkin)Skin.Skin(ListSkinName);
            Screen.InputPanel.EnabledChanged += new EventHandler(SIP_EnabledChanged);

            Screen.InputPanelEnabledChanged += new EventHandler(SIP_EnabledChanged);
            this.Color = System.Drawing.Color.Black;
            caption = new TouchLabelValue();
            caption.Location = new System.Drawing.Point(0, 0);
            caption.ValueAligment = Renderer.OGL1Engine.Alignment.Center;

            caption.SetSkinInfo(Skin, fCaptionSkinName);
            // A bordered caption skin wraps the caption in a TextureDecorator, and the decorator
            // is added to Controls instead of the caption.
            if (caption.Skin.Border != null)
            {
                TextureDecorator ds = new TextureDecorator(caption.Skin.Border)
                {
                    Bounds = new Rectangle(0, 0, Screen.Width, caption.Height),
                    Color = caption.Skin.BackgroundColor
                };
                caption.Margin = new Margin(caption.Skin.InBorderMargin);
                ds.Control = caption;

                Controls.Add(ds);
            }
            else
            {
                caption.Bounds = new System.Drawing.Rectangle(0, 0, Screen.Width, caption.Height);
                this.Controls.Add(caption);
            }


            cbxFilter = new TouchTabBar();
            cbxFilter.TextAligment = Renderer.OGL1Engine.Alignment.Near;

            cbxFilter.SetSkinInfo(Skin, fComboSkinName);

            cbxFilter.TabChanged += new EventHandler(cbxFilter_TabChanged);


            toolbar = new MainMenuToolbar(Vibrator) { Color = System.Drawing.Color.Black };
            this.Toolbar = toolbar;
            toolbar.SetSkinInfo(Skin, ToolbarSkinName);
            this.toolbar.LeftButton.Click += new EventHandler(mnuSelect_Click);
            this.toolbar.RightButton.Click += new EventHandler(mnuCancel_Click);
            this.toolbar.KeyboardClick += new EventHandler(toolbar_KeyboardClick);

            list = new ListView();
            list.Color = skin.BackgroundColor;

            list.ItemClicked += new EventHandler<ItemEventArgs>(list_ItemClicked);

            // Decorators for both the tab bar and the list are created only when the tab bar skin
            // has a border; the list decorator then uses the list skin's border and color.
            if (cbxFilter.Skin.Border != null)
            {
                combodecorator = new TextureDecorator(cbxFilter.Skin.Border)
                {
                    Color = cbxFilter.Skin.BackgroundColor
                };
                cbxFilter.Margin = new Margin(cbxFilter.Skin.InBorderMargin);
                combodecorator.Control = cbxFilter;
                Controls.Add(combodecorator);

                listdecorator = new TextureDecorator(skin.Border)
                {
                    Color = skin.BackgroundColor
                };
                list.Margin = new Margin(skin.InBorderMargin);

                listdecorator.Control = list;
                Controls.Add(listdecorator);
            }
            else
            {
                this.Controls.Add(cbxFilter);
                this.Controls.Add(list);
            }
            // Starts at root with one catch-all filter; setting Filter also selects its first tab.
            Path = @"\";
            Filter = "All files (*.*)|*.*";
        }

        /// <summary>
        /// Stacks the caption, the filter bar when visible, and the list from the top, and gives
        /// the list the height that is left.
        /// </summary>
        protected override void OnSizeChanged()
        {

            base.OnSizeChanged();

            // Called before the constructor has created caption, so there is nothing to lay out
            // yet.
            if (caption == null)
                return;
            caption.Bounds = new System.Drawing.Rectangle(0, 0, Width, caption.Height);

            int top = caption.Top + caption.Height;

            if (cbxFilter.Visible)
            {
                if (combodecorator != null)
                {
                    // The decorated bar's height comes from the skin, and the next control starts
                    // at the decorator's bottom.
                    combodecorator.Bounds = new System.Drawing.Rectangle(0, top, Width, cbxFilter.Skin.Height);
                    top = combodecorator.Bottom;
                }
                else
                {
                    cbxFilter.Bounds = new System.Drawing.Rectangle(0, top, Width, cbxFilter.Height);
                    top = cbxFilter.Bottom;
                }
            }

            // With the keyboard shown, the list height is the input panel's Y minus the window's
            // top. Otherwise the list fills the rest above the toolbar: Height 640, top 80 and a
            // 60 high toolbar give 500.
            int height;
            //if SIP is hidden, we use all screen available
            if (Screen.InputPanel.Enabled)
                height = Screen.InputPanel.Bounds.Y - Screen.Window.Top;
            else
                height = Height - top - ToolbarHeight;


            Rectangle listBounds = new System.Drawing.Rectangle(0, top, Width, height);
            // The decorator gets the bounds when present, since it wraps the list.
            if (listdecorator != null)
                listdecorator.Bounds = listBounds;
            else
                list.Bounds = listBounds;
        }

        void SIP_EnabledChanged(object sender, EventArgs e)
        {
            this.OnSizeChanged();

        }

        /// <summary>
        /// Choosing another filter tab refills the list for the same Path.
        /// </summary>
        void cbxFilter_TabChanged(object sender, EventArgs a)
        {
            this.FillList(Path);
        }
    }
    /// <summary>
    /// One filter tab: its display name and the patterns given to GetFiles, split on commas, so
    /// "*.jpg,*.png" gives ["*.jpg", "*.png"].
    /// </summary>
    class FilterElement
    {
        public string Name;
        public string[] Extensions;

        public FilterElement(string name, string extensions)
        {
            Name = name;
            Extensions = extensions.Split(',');
        }
    }
}
