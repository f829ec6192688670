/*
 * One page of a PDF shown in PdfEmbedView: its position and its picture.
 */
using System.IO;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class PdfPageItem
    {
        public int Index { get; set; }

        public byte[] Page { get; set; }

        public ImageSource Source => ImageSource.FromStream(() => new MemoryStream(Page));

        public PdfPageItem(int index, byte[] page)
        {
            Index = index;
            Page = page;
        }
    }
}
