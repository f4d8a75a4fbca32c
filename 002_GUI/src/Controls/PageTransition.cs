/*
 * Hosts the page control being shown and, during a transition, also the control being left.
 * Setting either control rebuilds the two-item sub-control list. Setting Level triggers a fresh
 * layout. Each layout sizes both controls to the full area. While IsAnimating is set and Level is
 * below 10000, it attaches move and fade transforms whose amounts are proportional to Level. Mode
 * flags choose which directions and fades apply. Stepping Level from 0 up to 10000 plays the
 * transition.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Renderer.Controls.Classes;

namespace Renderer.Controls
{
	/// <summary>
	/// Area that shows one page control, and while animating blends it with the page it comes from
	/// </summary>
	public class PageTransition : Control
	{
		/// <summary>
		/// Level at which the transition is complete
		/// </summary>
		private const int EndLevel = 10000;

		private Control currentControl;
		private Control transitionControl;
		private readonly List<Control> controls = new List<Control>(2);
		/// <summary>
		/// The four transforms are created once and reused; each layout only rewrites their offsets
		/// and alpha.
		/// </summary>
		private readonly TranslateTransform srcTranslate = new TranslateTransform();
		private readonly TransparentTransform srcFade = new TransparentTransform();
		private readonly TranslateTransform dstTranslate = new TranslateTransform();
		private readonly TransparentTransform dstFade = new TransparentTransform();
		/// <summary>
		/// Starts at the end level, so a new control shows its current page with no transforms
		/// until Level is lowered.
		/// </summary>
		private int level = EndLevel;

		/// <summary>
		/// Page control shown (the destination of a transition)
		/// </summary>
		public Control CurrentControl
		{
			get { return currentControl; }
			set
			{
				if (currentControl != value)
				{
					currentControl = value;
					UpdateControls();
				}
			}
		}

		/// <summary>
		/// Page control left (the source of a transition)
		/// </summary>
		public Control TransitionControl
		{
			get { return transitionControl; }
			set
			{
				if (transitionControl != value)
				{
					transitionControl = value;
					UpdateControls();
				}
			}
		}

		/// <summary>
		/// Only together with Level below 10000 does this enable the transforms; Level alone does
		/// not animate.
		/// </summary>
		public bool IsAnimating { get; set; }

		public PageTransitionMode Mode { get; set; }

		/// <summary>
		/// Progress of the transition, from 0 (source shown) to 10000 (destination shown)
		/// </summary>
		public int Level
		{
			get { return level; }
			set
			{
				if (level != value)
				{
					level = value;
					Invalidate(InvalidationFlag.Layout);
				}
			}
		}

		protected internal override IList<Control> SubControls
		{
			get { return controls; }
		}

		/// <summary>
		/// The source is listed first and the destination after it.
		/// </summary>
		private void UpdateControls()
		{
			controls.Clear();
			if (transitionControl != null && transitionControl != currentControl)
				controls.Add(transitionControl);
			if (currentControl != null)
				controls.Add(currentControl);
			// Size is flagged as well, so the next layout resizes the newly listed controls.
			Invalidate(InvalidationFlag.Layout | InvalidationFlag.Size);
		}

		private bool Check(PageTransitionMode flag)
		{
			// True when any bit of the given flag is set in Mode.
			return (Mode & flag) != 0;
		}

		protected override void OnLayout()
		{
			Rectangle bounds = new Rectangle(0, 0, Width, Height);
			foreach (Control c in controls)
				c.Bounds = bounds;

			// At Level 10000 the source is hidden and all transforms are dropped, even if
			// IsAnimating is still true.
			bool animating = IsAnimating && level < EndLevel;
			if (transitionControl != null)
			{
				transitionControl.Visible = animating;
				transitionControl.Transformations = animating ? new Transformation[] { srcTranslate, srcFade } : null;
			}
			if (currentControl != null)
			{
				currentControl.Visible = true;
				currentControl.Transformations = animating ? new Transformation[] { dstTranslate, dstFade } : null;
			}

			if (animating)
			{
				// source moves out and fades, destination moves in and appears
				int outOffset = Width * level / EndLevel;
				int inOffset = Width - outOffset;
				int outOffsetY = Height * level / EndLevel;
				int inOffsetY = Height - outOffsetY;

				// When both the right and left flags are set, the right flag wins because it is
				// tested first; with neither set the offset stays 0.
				srcTranslate.OffsetX = Check(PageTransitionMode.MoveSrcToRight) ? outOffset : Check(PageTransitionMode.MoveSrcToLeft) ? -outOffset : 0;
				srcTranslate.OffsetY = Check(PageTransitionMode.MoveSrcDown) ? outOffsetY : Check(PageTransitionMode.MoveSrcUp) ? -outOffsetY : 0;
				// With MoveDstToRight the destination starts one full width to the left (-Width at
				// level 0) and reaches 0 at level 10000; MoveDstToLeft mirrors this from the
				// right.
				dstTranslate.OffsetX = Check(PageTransitionMode.MoveDstToRight) ? -inOffset : Check(PageTransitionMode.MoveDstToLeft) ? inOffset : 0;
				dstTranslate.OffsetY = Check(PageTransitionMode.MoveDstDown) ? -inOffsetY : Check(PageTransitionMode.MoveDstUp) ? inOffsetY : 0;
				// At level 2500, FadeSrc gives 255 - 63 = 192 and FadeDst gives 63; alpha runs
				// over the integer range 0 to 255.
				srcFade.Alpha = Check(PageTransitionMode.FadeSrc) ? 255 - 255 * level / EndLevel : 255;
				dstFade.Alpha = Check(PageTransitionMode.FadeDst) ? 255 * level / EndLevel : 255;
			}
			base.OnLayout();
		}
	}
}
