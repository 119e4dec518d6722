using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using JetBrains.Annotations;

using BriviNex.BaseLib.Drawing.Design;
using BriviNex.BaseLib.Drawing.Extensions;
using BriviNex.BaseLib.Drawing.Utilities;
using BriviNex.BaseLib.ObjectSpace;
using BriviNex.BaseLib.Testing;
using BriviNex.BaseLib.Utilities;
using BriviNex.EasyOpc.DataAccess.ObjectSpace;
using BriviNex.EasyOpc.Forms.Browsing;

namespace BriviNex.EasyOpc.Design.DataAccess
{

// ReSharper disable PartialTypeWithSinglePart
/// <summary>
/// Draws a representation of an DANode.
/// </summary>
[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
public class IDANodeEditor: CommonUITypeEditor
{
	#region Private fields

	// DA resource manager
	[NotNull]
	private static System.Resources.ResourceManager EasyOpcFormsResourceManager => _easyOpcFormsResourceManager ??=
		new System.Resources.ResourceManager("BriviNex.EasyOpc.Properties.Resources",
		TypeUtilities.GetAssembly(typeof(OpcBrowseDialog)));

	/// <summary>
	/// Created on first access and kept for the process lifetime. Resources are read from the
	/// assembly that contains OpcBrowseDialog.
	/// </summary>
	[CanBeNull]
	private static System.Resources.ResourceManager _easyOpcFormsResourceManager;

	#endregion

	#region Access API members implementation
	/// <summary>
	/// Returning true makes the property grid reserve a small box next to the value and call
	/// PaintValue for it.
	/// </summary>
	public override bool GetPaintValueSupported(ITypeDescriptorContext context)
	{
		return true;
	}

	// Paint a value for the specified context. The context is used to extract additional information about the context
	// in which the value is being painted.

	[System.Security.SecuritySafeCritical]
	public override void PaintValue(PaintValueEventArgs e)
	{
		// Parameter checks
		BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(e, nameof(e));

		// If the value is null or not of known type, do the default painting (draws an empty rectangle)
		if (!(e.Value is IDANode node))
		{
			base.PaintValue(e);
			return;
		}

		// Based on node kind, get the bitmap
		Bitmap bitmap;
		// ReSharper disable once SwitchStatementMissingSomeCases
		switch (node.NodeKind)
		{
			case DANodeKind.Tag:
				bitmap = BitmapUtilities.FromIcon((Icon)EasyOpcFormsResourceManager.GetObject("tag_green"));
				break;

			case DANodeKind.Branch:
				bitmap = BitmapUtilities.FromIcon((Icon)EasyOpcFormsResourceManager.GetObject("Places_folder_green"));
				break;

			case DANodeKind.FlatBranch:
				bitmap = BitmapUtilities.FromIcon((Icon)EasyOpcFormsResourceManager.GetObject("Places_folder_green_square_little_filled_black"));
				break;

			// Node kinds other than tag, branch and flat branch get no icon and fall back to the
			// default painting.
			default:
				bitmap = null;
				break;
		}

		// If we couldn't get the bitmap for some reason, do the default painting (draws an empty rectangle)
		if (bitmap == null)
		{
			base.PaintValue(e);
			return;
		}

		// If the value is not recognized node type, do the default painting (draws an empty rectangle)
		// The bitmap is made anew for each paint, and disposed after it.
		if (!(e.Value is INode eNode))
		{
			bitmap.Dispose();
			base.PaintValue(e);
			return;
		}
		// A node without a name is drawn in gray, using the same icon as a named node of its kind.
		if (string.IsNullOrEmpty(eNode.Name))
		{
			Bitmap colorBitmap = bitmap;
			bitmap = bitmap.MakeGrayscale3();
			colorBitmap.Dispose();
		}

		// Make the bitmap square
		Rectangle rectangle = e.Bounds;
		// Centers a square as wide as the bounds are high. For bounds at left 1, 20 wide and 13
		// high, this gives left 4 and a 13 by 13 square.
		rectangle = new Rectangle(
			rectangle.Left + (rectangle.Width - rectangle.Height) / 2, rectangle.Top,
			rectangle.Height, rectangle.Height
		);

		// Make the bitmap transparent
		bitmap.MakeTransparent();

		// Paint
		if (e.Graphics == null)
		{
			bitmap.Dispose();
			base.PaintValue(e);
			return;
		}
		e.Graphics.DrawImage(bitmap, rectangle);
		bitmap.Dispose();
	}
	#endregion
}

} // namespace BriviNex.EasyOpc.Design.DataAccess
