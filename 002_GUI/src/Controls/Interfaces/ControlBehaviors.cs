/*
 * Declares small capability interfaces that controls implement. They expose a context menu,
 * animation state, a decorated control, an owning dialog, form show and hide with transitions, and
 * collection change callbacks. They also cover page details, a three-axis scale, a tooltip, a
 * toolbar overlay and a way to stop transitions.
 */
using System;
using System.Collections.Generic;
using Renderer.Animations;
using Renderer.Controls.Base;

namespace Renderer.Controls.Interfaces
{
    public interface IContextMenuBehavior
    {
        ContextMenu ContextMenu { get; set; }
    }

    public interface IControlAnimation
    {
        bool IsAnimated { get; }
        IList<Transformation> AnimationTransformations { get; }
    }

    public interface IDecorator
    {
        Control Control { get; set; }
    }

    public interface IDialogControl
    {
        DialogBase Dialog { get; set; }
    }

    public interface IForm
    {
        void Show();
        void Show(TransitionMode mode);
        void Hide();
        void Hide(TransitionMode mode);
        event EventHandler Shown;
        event EventHandler Hidden;
        event EventHandler Showing;
        event EventHandler Hiding;
    }

    public interface INotifyControlCollection
    {
        void ControlAdded(Control c);
        void CollectionCleared();
        void ControlRemoved(Control c);
    }

    public interface IPage
    {
        ButtonBase Button { get; }
        string Title { get; }
        /// <summary>
        /// ParentPage refers to another IPage, so pages can form a chain.
        /// </summary>
        IPage ParentPage { get; }
        Control Control { get; }
    }

    public interface IScaleTransform
    {
        float X { get; set; }
        float Y { get; set; }
        float Z { get; set; }
    }

    /// <summary>
    /// A tooltip host must also provide the mouse and focus callbacks of IMouseEventBehavior.
    /// </summary>
    public interface IToolTip : IMouseEventBehavior
    {
        ToolTipBase ToolTip { get; }
    }

    public interface IToolbar
    {
        Window Window { get; set; }
        int OverlaySize { get; }
    }

    public interface ITransitionBehavior
    {
        void StopAnimations();
    }
}
