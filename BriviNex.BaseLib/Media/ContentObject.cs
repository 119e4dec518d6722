using System.Collections.Generic;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Media
{
    /// <summary>
    /// Content that can be rendered in one or more media types, e.g. "application/rtf".
    /// </summary>
    public interface IContent
    {
        [NotNull]
        ISet<string> MediaTypes { get; }

        /// <param name="mediaType">One of the <see cref="MediaTypes"/>.</param>
        /// <param name="rendering">How to render it, e.g. a presentation scheme; may be null.</param>
        /// <returns>The content in the media type; null for another type.</returns>
        [CanBeNull]
        object GetMedia([NotNull] string mediaType, [CanBeNull] object rendering);
    }

    /// <summary>
    /// Content made from a data object.
    /// </summary>
    public abstract class ContentObject<T> : IContent
    {
        protected ContentObject([NotNull] T data)
        {
            Data = data;
        }

        [NotNull]
        public T Data { get; }

        public abstract ISet<string> MediaTypes { get; }

        public abstract object GetMedia(string mediaType, object rendering);
    }
}
