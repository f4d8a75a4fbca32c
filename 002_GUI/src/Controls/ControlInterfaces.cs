using System;
using System.Collections.Generic;
using System.Xml;
using Renderer.Visuals;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Animations;
using System.Drawing;
using Renderer.Controls.Interfaces;

namespace Renderer.Controls
{
    public delegate void TouchPanelButtonClickEventHandler(TouchKeyPanel sender, string ButtonKey);
    public delegate void TouchKeyboardKeyPressHandler(KeyboardPanel sender, Sys.KeyButton ButtonPressed, string Value);
    public delegate void DialogResultEventHandler(object sender, DialogEventArgs e);

    /// <summary>
    /// The aliases share values, so MouseUpAsClick equals ButtonUp and MouseUpAsDrag equals
    /// BeginScroll, and a switch may list only one name of each pair.
    /// </summary>
    public enum MouseUpReason { ButtonUp = 1, BeginScroll = 2, MouseUpAsClick = ButtonUp, MouseUpAsDrag = BeginScroll }

    /// <summary>
    /// DelayedDoubleClick has the same value as DoubleClick, so handlers cannot tell the two apart.
    /// </summary>
    public enum MouseClickType { SingleClick = 0, DoubleClick = 1, DelayedDoubleClick = DoubleClick }

    public enum PageTransitionState { Begin = 0, Progress = 1, End = 2 }

    /// <summary>
    /// Directions are single bits and may be combined, e.g. Left | Up = 0x05.
    /// </summary>
    [Flags]
    public enum ScrollDirection
    {
        Left = 0x01,
        Right = 0x02,
        Up = 0x04,
        Down = 0x08
    }

    /// <summary>
    /// Предписывает изменениия, которые необходимо произвести в Screen
    /// </summary>
    [Flags]
    public enum InvalidationFlag : ushort
    {
        /// <summary>
        /// Не предписывается никаких изменений
        /// </summary>
        Empty = 0,

        /// <summary>
        /// Предписывает пересчитать Control.Size и Control.ActualSize
        /// </summary>
        Size = 0x0001,

        /// <summary>
        /// Предписывает пересчитать Control.Location и Control.ActualLocation
        /// </summary>
        Location = 0x0002,

        /// <summary>
        /// Комбинация Location | Size
        /// </summary>
        Bounds = Location | Size,

        /// <summary>
        /// Внутривизуальный пересчет
        /// </summary>
        Custom = 0x0004,

        /// <summary>
        /// Предписывает перерисовать закрашенные области, покрывающие контрол по этому каналу. 
        /// </summary>
        Color = 0x0008,
        
        /// <summary>
        /// Предписывает перерисовать незакрашенные области, покрывающие контрол по этому каналу. 
        /// Фактически, полный пересчет этого канала, включая закрашенные области
        /// </summary>
        Alpha = 0x0010,

        /// <summary>
        /// Обновить - Enabled
        /// </summary>
        Enabled = 0x0020,

        /// <summary>
        /// Обновить - Visible
        /// </summary>
        Visible = 0x0040,

        /// <summary>
        /// Обновить Margin
        /// </summary>
        Margin = 0x0080,

        /// <summary>
        /// Обновить Padding
        /// </summary>
        Padding = 0x0100,

        /// <summary>
        /// Диапазон 0x1000 и выше зарезервирован для внутреннего использования
        /// </summary>
        TextColor = 0x0200,
        Appearance = 0x0400,

        /// <summary>
        /// Предписывает провести внутренний пересчет Layout
        /// </summary>
        Layout = 0x0800,
        /// <summary>
        /// Text, Texture, Uninitialized and Transformation take the bits from 0x1000 upward.
        /// </summary>
        Text = 0x1000,
        Texture = 0x2000,
        Uninitialized = 0x4000,

        Transformation = 0x8000,

        /// <summary>
        /// LayoutAppearance = 0x0400 | 0x0800 = 0x0C00.
        /// </summary>
        LayoutAppearance = Appearance | Layout,

        /// <summary>
        /// These aliases share bits: setting Clipping sets Padding, and Initialized is the same bit
        /// as Uninitialized.
        /// </summary>
        Clipping = Padding,
        Initialized = Uninitialized,
        /// <summary>
        /// LayoutInvalidated = 0x0001 | 0x0800 = 0x0801.
        /// </summary>
        LayoutInvalidated = Size | Layout,

        /// <summary>
        /// All clears 0x3004 from 0xFFFF and gives 0xCFFB, so Uninitialized and Transformation stay
        /// in it.
        /// </summary>
        All = 0xFFFF & (~(Custom | Text | Texture))
    }

    public interface ICompositeControl
    {
        IList<Control> Controls { get; }
    }

    public interface IExMouseEventBehavior
    {
        void OnLongMouseDown(object sender);
        bool NotifyLongMouseDown { get; set; }
    }

    public interface IMouseEventBehavior
    {
        void OnMouseDown(MouseDownEventArgs e);
        void OnMouseUp(MouseUpEventArgs e);
        void OnMouseClick(MouseClickEventArgs e);
        void OnMouseMove(MouseMoveEventArgs e);
        void OnGotFocus();
        void OnLostFocus();
        bool IsFocused { get; }
    }

    public interface IScrollEventBehavior
    {
        void OnScroll(ScrollEventArgs e);
        void OnBeginScrollData(BeginScrollEventArgs e);
        void OnEndScrollData(EndScrollEventArgs e);
    }

    internal interface ISkinned<T>
    {
        T Skin { get; set; }
        void SetSkinInfo(UniversalSkinContainer Container, string SkinName);
    }

    public interface IVisualControl
    {
        IEnumerable<Visual> Visuals { get; }
        void Invalidate(InvalidationFlag flags);
        bool Invalidated { get; }
        int Alpha { get; set; }
        IEnumerable<Transformation> Transformations { get; set; }
    }

    public interface IXMLLoadedSkin
    {
        bool LoadFromXML(XmlReader reader, string ImagesPath);
        UniversalSkinContainer Container { get; set; }
    }
}
