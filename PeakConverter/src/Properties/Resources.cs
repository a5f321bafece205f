using System.Drawing;

namespace Peak.Converter.Properties
{
    /// <summary>
    /// Images of the program, embedded in its assembly (folder_find is a blank placeholder image)
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Gets the image of the Browse-Folder button
        /// </summary>
        internal static Bitmap folder_find
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("Peak.Converter.Properties.Resources.folder_find.png")); }
        }
    }
}
