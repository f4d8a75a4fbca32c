/*
 * Attribute that can be applied repeatedly to a class or property and is inherited. It carries a
 * skin value name, an optional Alias and an AnyName switch.
 */
using System;

namespace Renderer.Controls
{
    /// <summary>
    /// Names the skin value a control reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class SkinInfoAttribute : Attribute
    {
        public SkinInfoAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        public string Alias { get; set; }

        public bool AnyName { get; set; }
    }
}
