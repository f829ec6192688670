// Stand-in for FFImageLoading.Svg.Forms' SvgImageSource (package not served): an ImageSource over an SVG file
// embedded in an assembly. The SVG's bytes are served by ImageSource (a StreamImageSource).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgImageSource : ImageSource
    {
        public SvgImageSource(ImageSource imageSource, int vectorWidth, int vectorHeight, bool useDipUnits)
        {
            ImageSource = imageSource;
            VectorWidth = vectorWidth;
            VectorHeight = vectorHeight;
            UseDipUnits = useDipUnits;
        }

        public ImageSource ImageSource { get; }
        public int VectorWidth { get; set; }
        public int VectorHeight { get; set; }
        public bool UseDipUnits { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SvgImageSource FromResource(string resource, Assembly resolvingAssembly = null, int vectorWidth = 0, int vectorHeight = 0, bool keepAspectRatio = true)
        {
            var assembly = resolvingAssembly ?? Assembly.GetCallingAssembly();
            var source = new StreamImageSource
            {
                Stream = token => Task.FromResult(OpenResource(assembly, resource))
            };
            return new SvgImageSource(source, vectorWidth, vectorHeight, true);
        }

        static Stream OpenResource(Assembly assembly, string resource)
        {
            var stream = assembly.GetManifestResourceStream(resource);
            if (stream == null)
            {
                var owner = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic)
                    .FirstOrDefault(a => a.GetManifestResourceNames().Contains(resource));
                stream = owner?.GetManifestResourceStream(resource);
            }
            return stream;
        }
    }
}
