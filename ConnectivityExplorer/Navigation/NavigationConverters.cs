using System;
using System.ComponentModel;
using BriviNex.EasyOpc;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.UA;

namespace ConnectivityExplorer.Navigation
{
    /// <summary>
    /// Gives the elements of the connectivities' browse paths their converter to the nodes of the
    /// address space, through which the point editor's browsed nodes are navigated to.
    /// </summary>
    internal static class NavigationConverters
    {
        /// <summary>
        /// Registers the converters; called once at the start of the program.
        /// </summary>
        public static void Register()
        {
            foreach (Type type in new[] { typeof(ServerDescriptor), typeof(DANodeElement), typeof(UAEndpointDescriptor), typeof(UANodeDescriptor) })
                TypeDescriptor.AddAttributes(type, new TypeConverterAttribute(typeof(NavigableNodeConverter)));
        }
    }
}
