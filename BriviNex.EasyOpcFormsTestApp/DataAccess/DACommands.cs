/*
 * Each command builds one test UI and shows it: two forms open through Show without waiting, an
 * object testbed is configured before it is shown, and a point editor control is hosted in a
 * dialog. The two point editor commands differ only in the connectivity object they assign, DA or
 * UA; their dialog arguments are identical.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BriviNex.BaseLib.Forms.Connectivity;
using BriviNex.BaseLib.Forms.Extensions;
using BriviNex.BaseLib.Forms.Testing;
using BriviNex.BaseLib.Persistence;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.DataAccess.Reactive;
using BriviNex.EasyOpc.AlarmsAndEvents;
using BriviNex.EasyOpc.Forms.Browsing;
using BriviNex.EasyOpc.Forms.DataAccess.Components;
using BriviNex.EasyOpc.UA.Connectivity;

namespace BriviNex.EasyOpcFormsTestApp.DataAccess
{
    /// <summary>
    /// Internal static commands for the DA namespace.
    /// </summary>
    static internal class DACommands
    {
        #region Internal methods

        /// <summary />
        internal static void BrowseControls()
        {
            var form = new DABrowseControlsForm();
            form.Show();
        }

        /// <summary />
        internal static void LiveBinding()
        {
            var form = new DALiveBindingForm();
            form.Show();
        }

        /// <summary />
        internal static void ObjectTestbed()
        {
            // Collects every type from the assemblies containing each marker type, so the testbed
            // offers only types from those assemblies.
            var usableTypes = new List<Type>();

            // All EasyOpc.DataAccess types
            usableTypes.AddRange(typeof(DAQuality).Assembly.GetTypes().Concat(
                // All façade types
                typeof(EasyDAClient).Assembly.GetTypes().Concat(
                typeof(EasyDAClientConfiguration).Assembly.GetTypes().Concat(
                // All Reactive types
                typeof(DAItemChangedObservable).Assembly.GetTypes().Concat(
                // All EasyOpc.Forms.Browsing types
                typeof(OpcBrowseDialog).Assembly.GetTypes())))));

            var favoriteTypes = new List<Type>
            {
                typeof(EasyDAClient),
                typeof(EasyAEClient),
            };

            // EasyDAClient is both a favorite and the current type, so the testbed starts with it
            // selected.
            var currentType = typeof(EasyDAClient);

            var form = new ObjectTestbedForm();
            form.SetOnlyUsableTypes(usableTypes);
            form.FavoriteTypes = favoriteTypes;
            form.CurrentType = currentType;
            // Must run after the form exists, because the new injector wraps the form's existing
            // Instances value rather than discarding it.
            form.Instances = new DeferredInstanceInjector(form.Instances); // replacing Instances property
            // Set together with CurrentType above, so the initial action has a type to act on when
            // the form opens.
            form.InitialAction = ObjectTestbedFormAction.ExecuteCurrentInstanceMethod;
            // Namespace names are given as plain strings, so a renamed namespace is not caught at
            // compile time.
            form.ImportedNamespaces = new[] { "BriviNex.BaseLib.Diagnostics", "BriviNex.EasyOpc.DataAccess", "BriviNex.EasyOpc.AlarmsAndEvents", "System", "System.Collections.Generic" };
            form.Show();
        }

        /// <summary />
        internal static void PointEditorControlWithDAConnectivity()
        {
            var control = new PointEditorControl
            {
                Connectivity = new DAConnectivity()
            };

            // Connectivity is assigned in the initializer, before the control is placed in the
            // dialog.
            control.ShowInDialog(null, "Dialog made of Point Editor Control", new[] { DialogResult.OK }, DialogResult.OK);
        }

        /// <summary />
        internal static void PointEditorControlWithUAConnectivity()
        {
            var control = new PointEditorControl
            {
                Connectivity = new UAConnectivity()
            };

            control.ShowInDialog(null, "Dialog made of Point Editor Control", new[] { DialogResult.OK }, DialogResult.OK);
        }

        #endregion Internal methods
    }
}
