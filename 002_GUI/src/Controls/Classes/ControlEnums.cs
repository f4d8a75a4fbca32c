/*
 * Holds enums shared by controls: clipping and hit-test flag bits, dialog outcomes, navigation
 * kinds and page-transition bits.
 */
using System;

namespace Renderer.Controls.Classes
{
    [Flags]
    public enum ControlFlags
    {
        /// <summary>
        /// These flags combine freely; for example, IgnoreClipping | DisableHitTest is 0x0006.
        /// </summary>
        None = 0x0000,
        IgnoreChildClipping = 0x0001,
        IgnoreClipping = 0x0002,
        DisableHitTest = 0x0004
    }

    public enum DialogResult
    {
        /// <summary>
        /// None is zero, so it is also the value of an unassigned DialogResult.
        /// </summary>
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 3,
        No = 4,
        Abort = 5
    }

    public enum NavigationMode
    {
        None = 0,
        GoBack = 1,
        GoForward = 2,
        Change = 3
    }

    [Flags]
    public enum PageTransitionMode : uint
    {
        None = 0x0000,
        MoveSrcToRight = 0x0001,
        MoveSrcToLeft = 0x0002,
        MoveSrcDown = 0x0004,
        MoveSrcUp = 0x0008,
        MoveDstToLeft = 0x0010,
        MoveDstToRight = 0x0020,
        MoveDstDown = 0x0040,
        MoveDstUp = 0x0080,
        FadeSrc = 0x0100,
        FadeDst = 0x0200,
        ZoomIn = 0x0400,
        ZoomOut = 0x0800,
        Negative = 0x8000,

        /// <summary>
        /// Combined modes pair a source move and a destination move with a fade; SwipeToLeft is
        /// 0x0001 | 0x0020 | 0x0100, which is 0x0121.
        /// </summary>
        SwipeToLeft = MoveSrcToRight | MoveDstToRight | FadeSrc,
        SwipeToRight = MoveSrcToLeft | MoveDstToLeft | FadeDst,
        ShiftToLeft = MoveDstToRight | FadeDst,
        ShiftToRight = MoveSrcToLeft | FadeDst,
        ShiftUp = MoveDstDown | FadeDst,
        ShiftDown = MoveDstDown | FadeDst,
        Fade = FadeSrc | FadeDst
    }
}
