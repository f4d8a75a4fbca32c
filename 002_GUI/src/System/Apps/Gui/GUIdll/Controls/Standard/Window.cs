using System;
using System.Security.Principal;
using Renderer.Animations;
using Renderer.Controls.Interfaces;
using Renderer.Images;
using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Visuals;
using System.Windows.Forms;
using Renderer.Controls.Classes;
using Renderer.Controls.Base;

namespace Renderer.Controls
{
    public class PageTransitionEventArgs : EventArgs
    {
        public IPage Page { get; internal set; }
        public IPage TransitionPage { get; internal set; }
        public int Progess { get; internal set; }
        public int BeginValue { get; internal set; }
        public int EndValue { get; internal set; }
        public PageTransitionState State { get; internal set; }
        public NavigationMode Mode { get; internal set; }
    }
    
}
