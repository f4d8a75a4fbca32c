using System;

namespace Renderer.Controls
{
    /// <summary>
    /// Marks a class or property whose data is stored with the control.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class SerializeDataAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form marks the target for serialization, the same as passing true.
        /// </summary>
        public SerializeDataAttribute()
            : this(true)
        {
        }

        public SerializeDataAttribute(bool serialize)
        {
            this.Serialize = serialize;
        }

        public bool Serialize { get; private set; }
    }
}
