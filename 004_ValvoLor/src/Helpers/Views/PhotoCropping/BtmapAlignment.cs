/*
 * Options for aligning a bitmap along an axis and for scaling it to fit its area.
 */
namespace ValvoLor.Helpers.Views.PhotoCropping
{
    public enum BitmapAlignment
    {
        Start,
        Center,
        End
    }

    public enum BitmapStretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill,

        // maintained for backwards compatibility
        AspectFit = Uniform,
        /// <summary>
        /// These aliases share their values, so AspectFill equals UniformToFill and a switch cannot
        /// list both as separate cases.
        /// </summary>
        AspectFill = UniformToFill,
    }
}
