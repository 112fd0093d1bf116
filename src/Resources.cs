using System.Drawing;

namespace DalviVik.Properties
{
    /// <summary>
    /// The vendor logos shown on the about page; blank placeholders here.
    /// </summary>
    internal static class Resources
    {
        internal static readonly Bitmap elektra = new Bitmap(1, 1);
        internal static readonly Bitmap panoramalogo = new Bitmap(1, 1);
    }
}
