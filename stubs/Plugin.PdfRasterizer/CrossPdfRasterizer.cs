// Stand-in for Plugin.PdfRasterizer (package not served). No PDF renderer is available here, so each page of
// the PDF becomes a blank PNG image: the page count is the number of "/Type /Page" objects in the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Plugin.PdfRasterizer
{
    public static class CrossPdfRasterizer
    {
        static readonly Lazy<IPdfRasterizer> _implementation = new Lazy<IPdfRasterizer>(() => new PdfRasterizerImplementation());

        public static IPdfRasterizer Current => _implementation.Value;
    }

    public interface IPdfRasterizer
    {
        string RasterizationCacheDirectory { get; set; }
        Task<IPdfDocument> RasterizeAsync(string pdfPath, bool ignoreCache = false);
    }

    public interface IPdfDocument
    {
        string SourcePath { get; }
        IEnumerable<IPdfPage> Pages { get; }
    }

    public interface IPdfPage
    {
        string Path { get; }
    }

    internal class PdfDocument : IPdfDocument
    {
        public string SourcePath { get; set; }
        public IEnumerable<IPdfPage> Pages { get; set; }
    }

    internal class PdfPage : IPdfPage
    {
        public string Path { get; set; }
    }

    internal class PdfRasterizerImplementation : IPdfRasterizer
    {
        // A 1x1 white PNG.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        static readonly Regex PageObject = new Regex(@"/Type\s*/Page(?![A-Za-z])", RegexOptions.Compiled);

        public string RasterizationCacheDirectory { get; set; } = Path.GetTempPath();

        public Task<IPdfDocument> RasterizeAsync(string pdfPath, bool ignoreCache = false)
        {
            return Task.Run<IPdfDocument>(() =>
            {
                var folder = Path.Combine(RasterizationCacheDirectory, Path.GetFileNameWithoutExtension(pdfPath));
                if (!ignoreCache && Directory.Exists(folder))
                {
                    var cached = Directory.GetFiles(folder, "*.png").OrderBy(PageNumber).ToList();
                    if (cached.Count > 0)
                        return new PdfDocument { SourcePath = pdfPath, Pages = cached.Select(x => new PdfPage { Path = x }).ToList() };
                }

                var text = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(pdfPath));
                int pageCount = PageObject.Matches(text).Count;

                Directory.CreateDirectory(folder);
                var pages = new List<IPdfPage>();
                for (int i = 0; i < pageCount; i++)
                {
                    var pagePath = Path.Combine(folder, (i + 1) + ".png");
                    File.WriteAllBytes(pagePath, BlankPng);
                    pages.Add(new PdfPage { Path = pagePath });
                }
                return new PdfDocument { SourcePath = pdfPath, Pages = pages };
            });
        }

        static int PageNumber(string path)
        {
            int n;
            return int.TryParse(Path.GetFileNameWithoutExtension(path), out n) ? n : int.MaxValue;
        }
    }
}
