/*
 * Maps each capability to a boolean property. Each property hands its Capability value to two
 * private helpers: reading it compares the result of gl.IsEnabled with zero, and writing it calls
 * gl.Enable for true or gl.Disable for false. The class holds no fields and caches nothing, so
 * every read calls IsEnabled again and every write makes a call even when the value is unchanged.
 */
using System;

namespace Renderer.OGL1Engine
{
    public class Capabilities
    {
        /// <summary>
        /// Being internal, only code in the same assembly can create instances. Nothing needs
        /// setting up because each property works through the helpers on every access.
        /// </summary>
        internal Capabilities()
        {

        }

        /// <summary>
        /// Each property below has the same shape: the getter goes through GetEnabled and the
        /// setter through Change, both with the Capability value named in that property.
        /// </summary>
        public bool AlphaTest
        {
            get { return this.GetEnabled(Capability.AlphaTest); }
            set { this.Change(Capability.AlphaTest, value); }
        }

        public bool Blend
        {
            get { return this.GetEnabled(Capability.Blend); }
            set { this.Change(Capability.Blend, value); }
        }

        public bool ClipPlane0
        {
            get { return this.GetEnabled(Capability.ClipPlane0); }
            set { this.Change(Capability.ClipPlane0, value); }
        }

        public bool ColorLogicOp
        {
            get { return this.GetEnabled(Capability.ColorLogicOp); }
            set { this.Change(Capability.ColorLogicOp, value); }
        }

        public bool ColorMaterial
        {
            get { return this.GetEnabled(Capability.ColorMaterial); }
            set { this.Change(Capability.ColorMaterial, value); }
        }

        public bool CullFace
        {
            get { return this.GetEnabled(Capability.CullFace); }
            set { this.Change(Capability.CullFace, value); }
        }

        public bool DepthTest
        {
            get { return this.GetEnabled(Capability.DepthTest); }
            set { this.Change(Capability.DepthTest, value); }
        }

        public bool Dither
        {
            get { return this.GetEnabled(Capability.Dither); }
            set { this.Change(Capability.Dither, value); }
        }

        public bool Fog
        {
            get { return this.GetEnabled(Capability.Fog); }
            set { this.Change(Capability.Fog, value); }
        }

        public bool IndexLogicOpMode
        {
            get { return this.GetEnabled(Capability.IndexLogicOpMode); }
            set { this.Change(Capability.IndexLogicOpMode, value); }
        }

        public bool Light0
        {
            get { return this.GetEnabled(Capability.Light0); }
            set { this.Change(Capability.Light0, value); }
        }

        public bool Light1
        {
            get { return this.GetEnabled(Capability.Light1); }
            set { this.Change(Capability.Light1, value); }
        }

        public bool Lightening
        {
            get { return this.GetEnabled(Capability.Lightening); }
            set { this.Change(Capability.Lightening, value); }
        }

        public bool LineSmooth
        {
            get { return this.GetEnabled(Capability.LineSmooth); }
            set { this.Change(Capability.LineSmooth, value); }
        }

        public bool LogicOpMode
        {
            get { return this.GetEnabled(Capability.IndexLogicOpMode); }
            set { this.Change(Capability.IndexLogicOpMode, value); }
        }

        public bool PointSmooth
        {
            get { return this.GetEnabled(Capability.PointSmooth); }
            set { this.Change(Capability.PointSmooth, value); }
        }

        public bool Normalize
        {
            get { return this.GetEnabled(Capability.Normalize); }
            set { this.Change(Capability.Normalize, value); }
        }

        public bool ScissorBox
        {
            get { return this.GetEnabled(Capability.ScissorBox); }
            set { this.Change(Capability.ScissorBox, value); }
        }

        public bool ScissorTest
        {
            get { return this.GetEnabled(Capability.ScissorTest); }
            set { this.Change(Capability.ScissorTest, value); }
        }

        public bool StencilTest
        {
            get { return this.GetEnabled(Capability.StencilTest); }
            set { this.Change(Capability.StencilTest, value); }
        }

        public bool Texture2D
        {
            get { return this.GetEnabled(Capability.Texture2D); }
            set { this.Change(Capability.Texture2D, value); }
        }


        /// <summary>
        /// Any nonzero result counts as enabled. For example, a result of 1 gives true, and only 0
        /// gives false.
        /// </summary>
        private bool GetEnabled(Capability capability)
        {
            return gl.IsEnabled(capability) != 0;
        }

        /// <summary>
        /// Exactly one of the two calls runs for each assignment. Assigning false to a property
        /// that is already false still calls Disable.
        /// </summary>
        private void Change(Capability capability, bool value)
        {
            if (value)
            {
                // The return keeps the Disable call below from running right after Enable, which
                // would leave the capability switched off again.
                gl.Enable(capability);
                return;
            }

            // Reached only when value is false.
            gl.Disable(capability);
        }
    }
}
