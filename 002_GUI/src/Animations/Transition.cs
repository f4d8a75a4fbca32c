/*
 * Runs show and hide animations over a set of controls by attaching shared translate, scale and
 * transparency transforms to them and rewriting those transforms on each progress tick. An
 * InvokeAsync or Invoke overload makes the controls visible and builds a ControlAnimEventArgs
 * running from 0 to EndValue. It then attaches the transforms chosen by the mode flags and
 * subscribes OnProgress and OnCompleted. OnProgress sorts the attached transforms by kind and lets
 * the zoom, swipe and fade helpers set each one from the current value. OnCompleted removes the
 * transforms and leaves the controls visible only for a Show mode.
 */
using System;
using Renderer.Utils;
using Renderer.Visuals;
using Renderer.Controls;
using System.Collections.Generic;
using Renderer.OGL1Engine;
using Renderer.Core;
using Renderer.Controls.Interfaces;

namespace Renderer.Animations
{
    public class Transition
    {
        /// <summary>
        /// Fixed end of the animation range: every progress value runs from 0 to this, so a value
        /// of 5000 means halfway.
        /// </summary>
        private const int EndValue = 10000;

        public static AnimEventArgs InvokeAsync(Control control, TransitionMode mode, int duration, int startDelay, EventHandler<AnimEventArgs> onCompleted)
        {
            return InvokeAsync(new Control[] { control }, mode, duration, startDelay, onCompleted);
        }

        public static AnimEventArgs InvokeAsync(IEnumerable<Control> controls, TransitionMode mode, int duration, int startDelay, EventHandler<AnimEventArgs> onCompleted)
        {
            return InvokeAsync(controls, mode, duration, startDelay, onCompleted, null);
        }

        /// <summary>
        /// Returns the running event args so the caller keeps a handle on the animation.
        /// e.Transformations must be set before InvokeAsync, because both internal handlers cast
        /// the args and read it.
        /// </summary>
        public static AnimEventArgs InvokeAsync(IEnumerable<Control> controls, TransitionMode mode, int duration, int startDelay, EventHandler<AnimEventArgs> onCompleted, EventHandler<AnimEventArgs> onProgress)
        {
            ViewArea.Current.HideToolTip();
            // Controls are made visible first, even for a hide mode, so they can be drawn while
            // the transforms animate them out; OnCompleted sets the final visibility.
            foreach (Control control in controls)
            {
                control.Visible = true;
                control.PreLoad();
            }

            ControlAnimEventArgs e = new ControlAnimEventArgs(duration, 0, EndValue, startDelay, controls, mode);
            // The internal handler is subscribed ahead of the caller's, so by delegate invocation
            // order the caller's handler runs after the transforms are removed and visibility is
            // settled.
            e.Complete += OnCompleted;

            if (onCompleted != null)
                e.Complete += onCompleted;

            e.Transformations = AttachTransformation(controls, mode);
            e.Progress += OnProgress;

            if (onProgress != null)
                e.Progress += onProgress;

            e.InvokeAsync();
            return e;
        }

        /// <summary>
        /// Same setup as the asynchronous overload, but started with Invoke and without a caller
        /// progress handler.
        /// </summary>
        public static void Invoke(IEnumerable<Control> controls, TransitionMode mode, int duration, int startDelay, EventHandler<AnimEventArgs> onCompleted)
        {
            ViewArea.Current.HideToolTip();
            foreach (Control control in controls)
            {
                control.Visible = true;
                control.PreLoad();
            }

            ControlAnimEventArgs e = new ControlAnimEventArgs(duration, 0, EndValue, startDelay, controls, mode);
            e.Complete += OnCompleted;

            if (onCompleted != null)
                e.Complete += onCompleted;

            e.Transformations = AttachTransformation(controls, mode);
            e.Progress += OnProgress;
            e.Invoke();
        }

        public static void Invoke(Control control, TransitionMode mode, int duration, int startDelay, EventHandler<AnimEventArgs> onCompleted)
        {
            Invoke(new Control[] { control }, mode, duration, startDelay, onCompleted);
        }

        static void OnCompleted(object sender, AnimEventArgs e)
        {
            ControlAnimEventArgs arg = (ControlAnimEventArgs)e;
            DetachTransformation(arg.Controls, arg.Transformations);
            // Visibility ends true only when the Show flag is in the mode; without it the controls
            // are hidden once the animation finishes.
            bool visible = Check(arg.Mode, TransitionMode.Show);
            foreach (Control control in arg.Controls)
            {
                control.Visible = visible;
            }
        }

        static void OnProgress(object sender, AnimEventArgs e)
        {
            ControlAnimEventArgs args = (ControlAnimEventArgs)e;
            // Each kind of transform has one slot; AttachTransformation adds at most one of each
            // kind, so no slot is overwritten here.
            AnimTransforms transforms = new AnimTransforms();
            foreach (Transformation t in args.Transformations)
            {
                if (t is TranslateTransform)
                    transforms.TranslateTransform = (TranslateTransform)t;

                if (t is ScaleTransform)
                    transforms.ScaleTransform = (ScaleTransform)t;

                if (t is TransparentTransform)
                    transforms.TransparentTransform = (TransparentTransform)t;
            }

            foreach (Control control in args.Controls)
            {
                ProgressControl(control, transforms, args);
            }

            // The transforms are also removed on the final progress tick, besides the removal in
            // OnCompleted.
            if (e.IsCompleted)
            {
                DetachTransformation(args.Controls, args.Transformations);
            }
        }

        struct AnimTransforms
        {
            public TranslateTransform TranslateTransform;
            public ScaleTransform ScaleTransform;
            public TransparentTransform TransparentTransform;
        }

        /// <summary>
        /// Each helper runs only when its transform was attached; the control is then invalidated
        /// so the new transform values take effect.
        /// </summary>
        static void ProgressControl(Control c, AnimTransforms transforms, ControlAnimEventArgs e)
        {
            if (transforms.ScaleTransform != null)
            {
                ZoomTransform(c, transforms, e);
            }

            if (transforms.TranslateTransform != null)
            {
                SwipeTransform(c, transforms, e);
            }

            if (transforms.TransparentTransform != null)
            {
                FadeTransform(transforms, e);
            }

            c.Invalidate(InvalidationFlag.Transformation);
        }

        /// <summary>
        /// Scale runs from 0 to 1 for Show and from 1 to 0 otherwise, per axis and only for the
        /// stretch flags present. The size is divided back out, so with Width 200 and value 5000
        /// the horizontal scale is 1 / 200 * (200 * 5000 / 10000) = 0.5.
        /// </summary>
        static void ZoomTransform(Control c, AnimTransforms transforms, ControlAnimEventArgs e)
        {
            TransitionMode mode = e.Mode;
            int value = e.Value;
            int endValue = e.EndValue;

            bool show = Check(mode, TransitionMode.Show);
            ScaleTransform transform = transforms.ScaleTransform;
            // Clamped to 1 so a zero-sized control gives a scale of 0 instead of dividing by zero.
            float w = Math.Max(1, c.Width);
            float h = Math.Max(1, c.Height);

            if (show)
            {
                if (Check(mode, TransitionMode.StretchHorizontal))
                    transform.X = 1 / w * (c.Width * value / endValue);

                if (Check(mode, TransitionMode.StretchVertical))
                    transform.Y = 1 / h * (c.Height * value / endValue);
            }
            else
            {
                if (Check(mode, TransitionMode.StretchHorizontal))
                    transform.X = 1 / w * (c.Width - c.Width * value / endValue);

                if (Check(mode, TransitionMode.StretchVertical))
                    transform.Y = 1 / h * (c.Height - c.Height * value / endValue);
            }
        }

        /// <summary>
        /// Alpha runs 0 to 255 for Show and 255 to 0 otherwise; value 2500 gives 255 * 2500 / 10000
        /// = 63 when showing and 192 when hiding.
        /// </summary>
        static void FadeTransform(AnimTransforms transforms, ControlAnimEventArgs e)
        {
            TransitionMode mode = e.Mode;
            int value = e.Value;
            int endValue = e.EndValue;

            bool show = Check(mode, TransitionMode.Show);

            if (show)
            {
                transforms.TransparentTransform.Alpha = 255 * value / endValue;
            }
            else
            {
                transforms.TransparentTransform.Alpha = 255 - 255 * value / endValue;
            }
        }

        /// <summary>
        /// Moves the control by a fraction of its own size. For Show the value is inverted, so the
        /// offset shrinks from the full size to zero and the control slides into place; otherwise
        /// it grows from zero and slides out. With Width 480, SwipeToLeft and hiding at value 5000,
        /// OffsetX is -(5000 * 480 / 10000) = -240.
        /// </summary>
        static void SwipeTransform(Control c, AnimTransforms transforms, ControlAnimEventArgs e)
        {
            TransitionMode mode = e.Mode;
            int value = e.Value;
            int endValue = e.EndValue;

            bool show = Check(mode, TransitionMode.Show);

            if (show)
            {
                value = endValue - value;
            }

            TranslateTransform transform = transforms.TranslateTransform;

            // Left wins over right, and up over down, when both flags of a pair are set; a
            // horizontal and a vertical direction can combine.
            if (Check(mode, TransitionMode.SwipeToLeft))
            {
                transform.OffsetX = -(value * c.Width / endValue);
            }
            else if (Check(mode, TransitionMode.SwipeToRight))
            {
                transform.OffsetX = value * c.Width / endValue;
            }

            if (Check(mode, TransitionMode.SwipeUp))
            {
                transform.OffsetY = -(value * c.Height / endValue);
            }
            else if (Check(mode, TransitionMode.SwipeDown))
            {
                transform.OffsetY = value * c.Height / endValue;
            }
        }

        /// <summary>
        /// True when any bit of flag is set in mode, so a combined mask matches if any one of its
        /// flags is present.
        /// </summary>
        static bool Check(TransitionMode mode, TransitionMode flag)
        {
            return (mode & flag) != 0;
        }

        /// <summary>
        /// The transform instances are shared by every control in the list, so each control's pass
        /// in OnProgress overwrites the values written for the one before it.
        /// </summary>
        static IEnumerable<Transformation> AttachTransformation(IEnumerable<Control> controls, TransitionMode mode)
        {
            List<Transformation> transformations = new List<Transformation>();
            if (Check(mode, TransitionMode.SwipeToLeft | TransitionMode.SwipeToRight | TransitionMode.SwipeUp | TransitionMode.SwipeDown))
                transformations.Add(new TranslateTransform());

            if (Check(mode, TransitionMode.Fade))
                transformations.Add(new TransparentTransform { Alpha = (mode & TransitionMode.Show) != 0 ? 0 : 255 });

            if (Check(mode, TransitionMode.Zoom))
                transformations.Add(new ScaleTransform());

            foreach (Transformation transformation in transformations)
            {
                // The foreach casts each control to IControlAnimation; a control without that
                // interface throws InvalidCastException.
                foreach (IControlAnimation c in controls)
                {
                    c.AnimationTransformations.Add(transformation);
                }
            }

            return transformations;
        }

        /// <summary>
        /// Removes the same instances that AttachTransformation attached, found through the list
        /// stored in the event args.
        /// </summary>
        static void DetachTransformation(IEnumerable<Control> controls, IEnumerable<Transformation> transformations)
        {
            foreach (IControlAnimation c in controls)
            {
                foreach (Transformation transformation in transformations)
                {
                    c.AnimationTransformations.Remove(transformation);
                }
            }
        }
    }
}
