using System.Drawing;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// The text styles in which a description shows its parts: labels, code names and data.
    /// </summary>
    public class PresentationScheme
    {
        [NotNull] public static readonly PresentationScheme Default = new PresentationScheme();

        [NotNull]
        public TextStyle LabelStyle { get; set; } = new TextStyle(FontStyle.Bold, Color.Black);

        [NotNull]
        public TextStyle CodeStyle { get; set; } = new TextStyle(FontStyle.Regular, Color.DarkBlue);

        [NotNull]
        public TextStyle DataStyle { get; set; } = new TextStyle(FontStyle.Regular, Color.DarkGreen);
    }

    /// <summary>
    /// How a run of text looks.
    /// </summary>
    public sealed class TextStyle
    {
        public TextStyle(FontStyle fontStyle, Color color)
        {
            FontStyle = fontStyle;
            Color = color;
        }

        public FontStyle FontStyle { get; }

        public Color Color { get; }
    }
}
