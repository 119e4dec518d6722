using System.ComponentModel;

using BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox;
using BriviNex.BaseLib.Testing;
using BriviNex.UnitTestLib.Testers;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding.Toolbox
{
    /// <summary>
    /// A Toolbox item filter for selecting the <see cref="ComponentBag"/> item from the Toolbox.
    /// </summary>
    [TypeDescriptionProvider(typeof(SelectItemFromToolboxTypeDescriptionProvider))]
    [Tester(typeof(DefaultCtorTester))]
    internal class SelectComponentBagItemFromToolbox : ComponentBagToolboxItemFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectComponentBagItemFromToolbox"/> class.
        /// </summary>
        public SelectComponentBagItemFromToolbox()
        {
        }
    }
}
