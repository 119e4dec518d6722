/*
 * Resource dictionary of design-time editor templates, loaded by InitializeComponent in the
 * constructor; the editors and selectors here each create one and look templates up by key.
 */
#pragma warning disable 1591

using System.Windows;

using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design
{

[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
public partial class EditorResources : ResourceDictionary
{
    #region Constructors

    public EditorResources()
    {
        InitializeComponent();
    }

    #endregion
}

}
