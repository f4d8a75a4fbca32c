/*
 * A button that closes its dialog: a click while enabled writes Result into the dialog held
 * through IDialogControl and hides it, then raises the normal click.
 */
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Interfaces;

namespace Renderer.Controls
{
    /// <remarks>
    /// Dialog button getting shared with dialog
    /// </remarks>
    [SerializeData()]
    public class DialogButton:Button,IDialogControl 
    {
        public DialogButton() 
        {
            // Defaults to OK and turns off long-press notification.
            Result = Renderer.Controls.Classes.DialogResult.OK;
            NotifyLongMouseDown = false;
        }

        [SerializeData()]
        public Renderer.Controls.Classes.DialogResult Result
        {
            get;
            set;
        }

        protected override void OnClick()
        {
            if ((this as IDialogControl).Dialog != null)
                if (Enabled)
                {
                    (this as IDialogControl).Dialog.Result = Result;
                    (this as IDialogControl).Dialog.Hide();
                }
            base.OnClick();
        }

        #region IDialogControl Members

        public Renderer.Controls.Base.DialogBase Dialog
        {
            get { return (this as IDialogControl).Dialog; }
        }

        /// <summary>
        /// The dialog is stored only in this explicit interface property; the public Dialog reads
        /// it back and cannot set it.
        /// </summary>
        Renderer.Controls.Base.DialogBase Interfaces.IDialogControl.Dialog
        {
            get;
            set;
        }

        #endregion
    }
}
