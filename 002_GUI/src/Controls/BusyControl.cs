/*
 * Shows a spinning busy image that appears only once the control has stayed enabled for longer
 * than ShowDelay milliseconds. While enabled, it listens to the view area's tick event. Each tick
 * compares the elapsed time against the tick count recorded at enabling and sets the rotation
 * angle from the tick value.
 */
using System;

using Renderer.Visuals;
using Renderer.Animations;
using Renderer.Core;
using Renderer.Images;

namespace Renderer.Controls
    {
    public class BusyControl : Control
        {
        private RotateTransform rotate;
        private ImageVisual visual;
        public BusyControl()
            {
            ShowDelay = 500;
            visual = new ImageVisual()
                {
                Image = SysImages.Busy,
                Visible = false
                };
            rotate = new RotateTransform()
                {
                Angle = 0,
                Axis = RotateAxis.ZAxis,
                };
            Transformations = new Transformation[] { rotate };
            Size = Control.ScaledSize(64, 64);
            Visuals = new Visual[] { visual };

            // Applies the initial Enabled state, so an already enabled control records its start
            // tick and begins listening to ticks.
            OnEnabledChanged();
            }

        public override void Dispose()
            {
            // Unhooks from the shared view area tick so the disposed control is no longer called
            // back.
            ViewArea.Current.Tick -= OnTick;
            visual.Dispose();
            Visuals = null;

            base.Dispose();
            }

        protected float Angle
            {
            get { return rotate.Angle; }
            set
                {
                if (rotate.Angle != value)
                    {
                    rotate.Angle = value;
                    Invalidate(InvalidationFlag.Appearance);
                    }
                }
            }

        /// <summary>
        /// Delay in ms to display Busy symbol while enabled
        /// </summary>
        public int ShowDelay { get; set; }

        private int enabledTick;
        protected override void OnEnabledChanged()
            {
            if (Enabled)
                {
                // Start of the show delay; OnTick subtracts this from each event's tick.
                enabledTick = Environment.TickCount;
                ViewArea.Current.Tick += new EventHandler<TimeEventArgs>(OnTick);
                }
            else
                {
                ViewArea.Current.Tick -= OnTick;

                // Hidden at once, so the next enable shows the image only after a fresh delay.
                visual.Visible = false;
                }

            base.OnEnabledChanged();
            }

        protected override void OnLayout()
            {
            visual.Size = Size;
            base.OnLayout();
            }

        void OnTick(object sender, TimeEventArgs e)
            {
            if (e.Tick - enabledTick > ShowDelay)
                {
                visual.Visible = true;
                }

            // Integer division comes before the modulo: a tick of 1000 gives 250 degrees and 1440
            // gives 0, so one full turn takes 1440 tick units.
            Angle = e.Tick / 4 % 360;
            }


        }
    }
