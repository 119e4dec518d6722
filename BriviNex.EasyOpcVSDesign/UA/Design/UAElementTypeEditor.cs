using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Drawing.Design;
using BriviNex.BaseLib.Drawing.Utilities;
using BriviNex.BaseLib.Testing;
using BriviNex.BaseLib.Utilities;
using BriviNex.EasyOpc.UA.Forms.Browsing;

namespace BriviNex.EasyOpc.UA.Design
{
    /// <summary>
    /// Editor for UAElementType enum. Takes the icon from resources.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Instance of this class is instantiated by Visual Studio, which enables editing of the values in the design time.
    /// </para>
    /// <para>
    /// Requires access right = UIPermission(Window = AllWindows).
    /// </para>
    /// </remarks>
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    public class UAElementTypeEditor : CommonUITypeEditor
    {
        /// <summary>
        /// Indicates support of painting a representation of a property's value.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that can be used to gain additional context information.
        /// </param>
        /// <returns>
        /// true, as the editor supports painting a representation of a the value.
        /// </returns>
        public override bool GetPaintValueSupported([CanBeNull] ITypeDescriptorContext context)
        {
            // Always true, so the property grid reserves room for an icon and calls PaintValue for
            // every value.
            return true;
        }

        /// <summary>
        /// Paints a representation of the value of a <see cref="UAElementType"/> object.
        /// </summary>
        /// <param name="e">
        /// The <see cref="PaintValueEventArgs"/> used to draw the item specific graphics.
        /// </param>
        [System.Security.SecuritySafeCritical]
        public override void PaintValue(PaintValueEventArgs e)
        {
            // Argument checking
            Always.RequiresNotNull(e, nameof(e));

            // The case when the value is not 'UAElementType'
            var value = e.Value;
            UAElementType uaElementType;
            // Values of any other type, including null, fall back to base painting.
            if (value is UAElementType)
                uaElementType = (UAElementType)value;
            else
            {
                // Standard painting
                base.PaintValue(e);
                return;
            }

            // Get the icon
            Bitmap bitmap = null;
            // Enum values without a case leave bitmap null and get base painting below.
            switch (uaElementType)
              {
                case UAElementType.Host:
                    // Icon resources are converted to bitmaps so that MakeTransparent and
                    // DrawImage can work on them.
                    bitmap = BitmapUtilities.FromIcon((Icon)EasyOpcFormsResourceManager.GetObject("Host"));
                    break;
                case UAElementType.Endpoint:
                    // Only the endpoint icon comes from the BaseLib browsing resources. The others
                    // come from the EasyOpc resources.
                    bitmap = BitmapUtilities.FromIcon((Icon)BaseLibFormsBrowsingResourceManager.GetObject("Wheel_turquoise"));
                    break;
                case UAElementType.Node:
                    bitmap = BitmapUtilities.FromIcon((Icon)EasyOpcFormsResourceManager.GetObject("tag_green"));
                    break;
                case UAElementType.Attribute:
                    bitmap = BitmapUtilities.FromIcon((Icon)EasyOpcFormsResourceManager.GetObject("attributes_display"));
                    break;
            }
            if (bitmap == null)
            {
                // Standard painting
                base.PaintValue(e);
                return;
            }

            // Make it square
            var rect = e.Bounds;
            // Centres a square with side Bounds.Height across the width. For example, Bounds at
            // left 0, 20 wide and 16 high gives x = (20 - 16) / 2 = 2 and a 16 by 16 square.
            rect = new Rectangle(rect.Left + (rect.Width - rect.Height) / 2, rect.Top, rect.Height, rect.Height);

            bitmap.MakeTransparent();
            // Without a Graphics there is nothing to draw on, so base painting handles the value.
            // The bitmap is made anew for each paint, and disposed after it.
            if (e.Graphics == null)
            {
                // Standard painting
                bitmap.Dispose();
                base.PaintValue(e);
                return;
            }
            e.Graphics.DrawImage(bitmap, rect);
            bitmap.Dispose();
        }

        /// <summary>
        /// Resource manager for BaseLib.Forms.Browsing library, lazy-loaded.
        /// </summary>
        [NotNull]
        private static ResourceManager BaseLibFormsBrowsingResourceManager
            => _baseLibFormsBrowsingResourceManager ??
               (_baseLibFormsBrowsingResourceManager =
                    new ResourceManager(
                        "BriviNex.BaseLib.Forms.Browsing.Resource1",
                        typeof(BaseLib.Forms.Browsing.Generalized.BrowseDialog).GetAssembly()));

        /// <summary>
        /// Resource manager for EasyOPC.Forms library, lazy-loaded.
        /// </summary>
        [NotNull]
        private static ResourceManager EasyOpcFormsResourceManager
            => _easyOpcFormsResourceManager ??
               (_easyOpcFormsResourceManager =
                    new ResourceManager(
                        "BriviNex.EasyOpc.Properties.Resources",
                        typeof(UABrowseDialog).GetAssembly()));

        /// <summary>
        /// Resource manager for BaseLib.Forms.Browsing library, lazy-loaded.
        /// </summary>
        [CanBeNull]
        private static ResourceManager _baseLibFormsBrowsingResourceManager;

        /// <summary>
        /// Resource manager for EasyOPC.Forms library, lazy-loaded.
        /// </summary>
        [CanBeNull]
        private static ResourceManager _easyOpcFormsResourceManager;
    }
}
