/*
 * Builds an RTF string. SetStyle and AppendText write control words and escaped text into a body,
 * while each distinct color gets an entry in a color table. ToString wraps the body in a header
 * with one font and that table, so a style applies to text appended after it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// Builds a rich text (RTF) document from runs of text in styles, e.g. for a RichTextBox.
    /// </summary>
    public sealed class RichTextBuilder : IDisposable
    {
        [NotNull] private readonly StringBuilder _body = new StringBuilder();
        /// <summary>
        /// Colors in order of first use; a color's index plus one is its \cf number, e.g. the first
        /// DarkGreen used gives \cf1.
        /// </summary>
        [NotNull] private readonly List<Color> _colors = new List<Color>();

        /// <summary>
        /// The style of the text appended next.
        /// </summary>
        [NotNull]
        public RichTextBuilder SetStyle([NotNull] TextStyle style)
        {
            // A color already in the table reuses its entry, so each color appears there once.
            int colorIndex = _colors.IndexOf(style.Color);
            if (colorIndex < 0)
            {
                _colors.Add(style.Color);
                colorIndex = _colors.Count - 1;
            }
            // Color 0 is the default one of the document, so the table's colors count from 1.
            _body.AppendFormat(@"\plain\cf{0}", colorIndex + 1);
            // \plain has reset the previous style's flags, so only the flags set here are on.
            if ((style.FontStyle & FontStyle.Bold) != 0)
                _body.Append(@"\b");
            if ((style.FontStyle & FontStyle.Italic) != 0)
                _body.Append(@"\i");
            if ((style.FontStyle & FontStyle.Underline) != 0)
                _body.Append(@"\ul");
            // The space ends the last control word, so following text isn't read as part of it.
            _body.Append(' ');
            return this;
        }

        [NotNull]
        public RichTextBuilder AppendText([CanBeNull] string text)
        {
            // Null appends nothing.
            foreach (char c in text ?? "")
            {
                if (c == '\\' || c == '{' || c == '}')
                    _body.Append('\\').Append(c);
                else if (c == '\n')
                    _body.Append(@"\par ");
                else if (c == '\r')
                    continue;
                else if (c > 127)
                    _body.Append(@"\u").Append((int)(short)c).Append('?');
                else
                    _body.Append(c);
            }
            return this;
        }

        [NotNull]
        public RichTextBuilder AppendTextLine([CanBeNull] string text)
        {
            return AppendText(text).AppendText("\n");
        }

        /// <returns>The RTF document.</returns>
        public override string ToString()
        {
            // The lone ';' after \colortbl is the empty entry for default color 0.
            var document = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fswiss Microsoft Sans Serif;}}{\colortbl ;");
            foreach (Color color in _colors)
                document.AppendFormat(@"\red{0}\green{1}\blue{2};", color.R, color.G, color.B);
            return document.Append("}").Append(_body).Append("}").ToString();
        }

        public void Dispose()
        {
        }
    }
}
