using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Helpers
{
    /// <summary>
    /// XAML: {helpers:ImageResource Source=&lt;resource name&gt;} gives that embedded image of this
    /// assembly.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension<ImageSource>
    {
        /// <summary>
        /// ContentProperty lets the name be written as the extension's only argument; it must be
        /// the full manifest resource name.
        /// </summary>
        public string Source { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }
            // The image is looked up in this assembly only, so resources of other assemblies are
            // not found.
            return ImageSource.FromResource(Source, typeof(ImageResourceExtension).GetTypeInfo().Assembly);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
