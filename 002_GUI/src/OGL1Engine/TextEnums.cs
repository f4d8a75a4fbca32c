/*
 * Text alignment and line modes; MiddleCenter shares Center's value, 2.
 */
using System;

namespace Renderer.OGL1Engine
{
    public enum Alignment : short
    {
        Near = 0,
        Far = 1,
        Center = 2,
        Left = Near,
        MiddleLeft = Near,
        MiddleCenter = Center
    }

    [Flags]
    public enum LineMode : short
    {
        SingleLine = 1,
        MultiLine = 2,
        /// <summary>
        /// The Elipsis variants add EndEllipsis, 4, to a base mode; for example, MultiLine (2) plus
        /// 4 gives 6.
        /// </summary>
        WordWrap = 3,
        EndEllipsis = 4,
        SingleLineEndElipsis = 5,
        MultiLineEndElipsis = 6,
        WordWrapEndElipsis = 7
    }
}
