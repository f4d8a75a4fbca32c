using System;
using System.Collections.Generic;
using Renderer.Animations;
using Renderer.Core;
using Renderer.Controls.Interfaces;
using Renderer.Controls.Classes;

namespace Renderer.Controls.Base
{
    /// <summary>
    /// Base class of the top-level forms (windows and dialogs): a control that puts itself
    /// on the screen and takes itself off it with a transition
    /// </summary>
    public abstract class FormBase : Control, IForm
    {
        /// <summary>
        /// Transitions duration
        /// </summary>
        /// <remarks>Result value: 375 ms</remarks>
        private const int TransitionDuration = 375;

        private readonly ControlCollection controls;
        private FormBaseSkin skin;
        private TransitionMode currentTransition;
        private AnimEventArgs transition;

        /// <summary>
        /// Intialize new instanse of FormBase object
        /// </summary>
        protected FormBase()
        {
            controls = new ControlCollection(this);
        }

        /// <summary>
        /// Get child controls
        /// </summary>
        public virtual IList<Control> Controls
        {
            get { return controls; }
        }

        protected internal override IList<Control> SubControls
        {
            get { return Controls; }
        }

        /// <summary>
        /// Mode of the running (or last) show or hide transition
        /// </summary>
        public TransitionMode CurrentTransition
        {
            get { return currentTransition; }
        }

        /// <summary>
        /// Form skin
        /// </summary>
        public FormBaseSkin Skin
        {
            get
            {
                if (skin == null)
                    skin = new FormBaseSkin();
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

        /// <summary>
        /// Called to apply skin variables to this form
        /// </summary>
        protected virtual void ApplySkin()
        {
            TextColor = Skin.TextColor;
        }

        #region IForm Members

        /// <summary>
        /// Show form with fade in
        /// </summary>
        public virtual void Show()
        {
            Show(TransitionMode.FadeIn);
        }

        /// <summary>
        /// Show form with animation in specified display mode
        /// </summary>
        /// <param name="mode">Display mode</param>
        public virtual void Show(TransitionMode mode)
        {
            // A running transition is finished before attaching. If a hide were finished after
            // Attach, its completion would detach the form just shown.
            if (transition != null && transition.IsRunning)
                transition.Finish();
            OnShowing();
            ViewArea.Current.Attach(this);
            StartTransition(mode, OnShowComplete);
        }

        /// <summary>
        /// Hide form with fade out
        /// </summary>
        public virtual void Hide()
        {
            Hide(TransitionMode.FadeOut);
        }

        /// <summary>
        /// Hide form with animation in specified mode
        /// </summary>
        /// <param name="mode">Hiding mode</param>
        public virtual void Hide(TransitionMode mode)
        {
            // The form is not detached here. It stays on screen during the transition and is
            // detached only in OnHideComplete.
            OnHiding();
            StartTransition(mode, OnHideComplete);
        }

        public event EventHandler Shown;
        public event EventHandler Hidden;
        public event EventHandler Showing;
        public event EventHandler Hiding;

        #endregion

        private void StartTransition(TransitionMode mode, EventHandler<AnimEventArgs> onCompleted)
        {
            if (transition != null && transition.IsRunning)
                transition.Finish();

            currentTransition = mode;
            // Each show or hide lasts TransitionDuration (375 ms). Any running transition is
            // finished first, so its completion handler runs before the new one starts.
            transition = Transition.InvokeAsync(new Control[] { this }, mode, TransitionDuration, 0, onCompleted, OnTransitionProgress);
        }

        private void OnShowComplete(object sender, AnimEventArgs e)
        {
            OnShown();
        }

        private void OnHideComplete(object sender, AnimEventArgs e)
        {
            // Detached before OnHidden, so Hidden handlers already see the form off screen.
            ViewArea.Current.Detach(this);
            OnHidden();
        }

        /// <summary>
        /// Called on every animation step. It does nothing by default.
        /// </summary>
        protected virtual void OnTransitionProgress(object sender, AnimEventArgs e)
        {
        }

        protected virtual void OnShowing()
        {
            if (Showing != null)
                Showing(this, EventArgs.Empty);
        }

        protected virtual void OnShown()
        {
            if (Shown != null)
                Shown(this, EventArgs.Empty);
        }

        protected virtual void OnHiding()
        {
            if (Hiding != null)
                Hiding(this, EventArgs.Empty);
        }

        protected virtual void OnHidden()
        {
            if (Hidden != null)
                Hidden(this, EventArgs.Empty);
        }
    }
}
