/*
 * Declares the static ResourceManager and CultureInfo fields used for resource string lookup,
 * behind an internal constructor.
 */
using System.CodeDom.Compiler;
using System.Globalization;
using System.Resources;

namespace Resources
{
    internal class ResourceStrings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal ResourceStrings()
        {
        }
	}
}
