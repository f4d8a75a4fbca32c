/*
 * Describes how a form appears or disappears as bit flags: Show or Hide combined with bits for
 * swipe direction, fade and stretch. IForm.Show and IForm.Hide take this type as their mode
 * argument.
 */
using System;
using Renderer.Visuals;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Renderer.Animations;

namespace Renderer.Animations
{
    [Flags]
    public enum TransitionMode
    {
        None = 0,

        //      Default
        Show = 0x00000001,
        Hide = 0x00000002,

        //      Swipe
        SwipeToLeft = 0x00000004,
        SwipeToRight = 0x00000008,
        SwipeUp = 0x00000010,
        SwipeDown = 0x00000020,

        //      Swipe axes
        Horizontal = SwipeToLeft | SwipeToRight,
        Vertical = SwipeUp | SwipeDown,

        //      Fade in/out
        Fade = 0x00000040,

        //      Stretch
        StretchHorizontal = 0x00000080,
        StretchVertical = 0x00000100,

        //      Zoom
        Zoom = StretchHorizontal | StretchVertical,

        //      Shortcuts
        SwitchOff = Hide | 0x00000800,

        SwipeInFromLeft = Show | SwipeToLeft,
        SwipeOutToLeft = Hide | SwipeToLeft,

        SwipeInFromRight = Show | SwipeToRight,
        SwipeOutToRight = Hide | SwipeToRight,

        SwipeInFromTop = Show | SwipeUp,
        SwipeOutToTop = Hide | SwipeUp,

        SwipeInFromBottom = Show | SwipeDown,
        SwipeOutToBottom = Hide | SwipeDown,

        FadeIn = Show | Fade,
        FadeOut = Hide | Fade,

        ZoomIn = Show | Zoom,
        ZoomOut = Hide | Zoom
    }
}
