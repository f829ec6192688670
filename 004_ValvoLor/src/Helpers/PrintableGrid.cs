using System;
using Xamarin.Forms;
#pragma warning disable CS8618

namespace ValvoLor.Helpers
{
    public class PrintableGrid : Grid
    {
        /// <summary>
        /// Receives an image rendered in the xml 
        /// and is used for processing in the image controller
        /// </summary>
        public byte[]? ImageRender { get; set; }
        /// <summary>
        /// Check if printable page has canvas rendered
        /// </summary>
        /// <returns>bool</returns>
        public bool ImageRenderValid => ImageRender is not null;
        /// <summary>
        /// Draws the canvas in the printable page
        /// </summary>
        public void DrawBitmap() => OnDrawBitmap?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// evento OnDrawBitmap
        /// </summary>
        public event EventHandler OnDrawBitmap;
    }
}
