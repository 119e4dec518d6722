using System;
using System.Drawing.Design;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Drawing.Design
{
    /// <summary>
    /// The base of BriviNex's type editors: the edit style, editing and painting of
    /// <see cref="UITypeEditor"/>, until a derived editor overrides them.
    /// </summary>
    public class CommonUITypeEditor : UITypeEditor
    {
        /// <returns>The type of this editor, e.g. to tell a licensing context who uses a component.</returns>
        [NotNull]
        public Type GetStaticType()
        {
            return GetType();
        }
    }
}
