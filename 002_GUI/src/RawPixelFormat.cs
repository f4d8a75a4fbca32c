namespace Renderer
{
    /// <summary>
    /// Pixel format identifiers of the imaging API (the same values as GDI+).
    /// </summary>
    public enum RawPixelFormat
    {
        /// <summary>
        /// These values must stay as listed; they are matched against the imaging API's own
        /// identifiers.
        /// </summary>
        Format16bppRGB565 = 0x00021005,
        Format24bppRGB = 0x00021808,
        Format32bppRGB = 0x00022009,
        Format32bppARGB = 0x0026200A,
        Format32bppPARGB = 0x000E200B
    }
}
