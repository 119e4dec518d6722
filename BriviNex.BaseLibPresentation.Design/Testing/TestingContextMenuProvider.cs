/*
 * Adds a designer context-menu group listing an "All" entry and one entry per registered assembly.
 * The entries appear only when the primarily selected item's name contains a marker text and the
 * unit test library can be loaded. Choosing an entry collects the exported types marked for XAML
 * serialization testing. It checks string values of object-typed properties against their
 * converters, then writes each generated instance into the selected item's Tag property and reads
 * it back for comparison. A Yes/No/Cancel dialog can stop the run on failure, and all outcomes go
 * to a results window headed by a count summary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xaml;
using JetBrains.Annotations;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using BriviNex.BaseLib.Collections.Specialized;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using BriviNex.BaseLib.Utilities;

// ReSharper disable once CheckNamespace
namespace BriviNex.BaseLib.Presentation.Design.Testing
{
    internal class TestingContextMenuProvider : PrimarySelectionContextMenuProvider
    {
        [NotNull]
        private readonly MenuGroup _serializeTestingMenuGroup;

        public TestingContextMenuProvider()
        {
            // The group starts without a drop-down; HasDropDown is switched on only once the
            // status handler has added entries.
            _serializeTestingMenuGroup = new MenuGroup("Serialize Testing")
            {
                HasDropDown = false,
            };
            Items?.Add(_serializeTestingMenuGroup);
            UpdateItemStatus += TestingContextMenuProvider_UpdateItemStatus;
        }

        /// <summary>
        /// Rebuilds the entry list from scratch each time, so entries from an earlier selection or
        /// assembly list do not linger. With registered assemblies A and B and a matching selection
        /// the list becomes All, A, B. With no assemblies, or a non-matching selection, it stays
        /// empty and the drop-down is turned off.
        /// </summary>
        private void TestingContextMenuProvider_UpdateItemStatus([NotNull] object sender, [NotNull] MenuActionEventArgs e)
        {
            try
            {
                if (_serializeTestingMenuGroup.Items == null)
                    return;

                var modelItem = e.Selection?.PrimarySelection;

                _serializeTestingMenuGroup.Items.Clear();
                // The name test is an ordinal substring match, and IsAvailable caches its answer
                // after the first call, so later menu openings do not repeat the library lookup.
                if (modelItem?.Name?.Contains("Designer_Serialize_Testing") == true && UnitTestLibWrapper.IsAvailable())
                {
                    var isFirst = true;
                    foreach (var assembly in TestingManager.Instance.AssembliesForTesting)
                    {
                        if (isFirst)
                        {
                            // The empty object name is what Execute reads as the request to test
                            // every registered assembly; it is added only before the first
                            // assembly entry, so it needs at least one assembly.
                            var serializeTestingMenuAllAction = new NamedObjectMenuAction("All", "")
                            {
                                Checkable = false,
                            };
                            serializeTestingMenuAllAction.Execute += _serializeTestingMenuAction_Execute;
                            _serializeTestingMenuGroup.Items.Add(serializeTestingMenuAllAction);
                            isFirst = false;
                        }
                        // The assembly's full name becomes the object name, which Execute matches
                        // with string.Equals to restrict the run to that assembly.
                        var serializeTestingMenuAction = new NamedObjectMenuAction("{0}", assembly.FullName)
                        {
                            Checkable = false,
                        };
                        serializeTestingMenuAction.Execute += _serializeTestingMenuAction_Execute;
                        _serializeTestingMenuGroup.Items.Add(serializeTestingMenuAction);
                    }
                }
                _serializeTestingMenuGroup.HasDropDown = _serializeTestingMenuGroup.Items.Any();

            }
            catch
            {
            }
        }

        /// <summary>
        /// Collects candidate types, then for each type runs a converter pass over its properties
        /// and a round-trip pass through the designer model. The counters and resultList are shared
        /// by all passes, and showError carries the user's dialog choice across every loop.
        /// </summary>
        private void _serializeTestingMenuAction_Execute([NotNull] object sender, [NotNull] MenuActionEventArgs e)
        {
            var testItemName = (sender as NamedObjectMenuAction)?.ObjectName;
            var canTestAll = string.IsNullOrEmpty(testItemName);

            // Dictionary.Add would throw on a repeated type, but RegisterAssemblyInternal keeps
            // assemblies distinct and a type belongs to one assembly, so each key is new.
            var typesForTesting = new Dictionary<Type, StringObjectDictionary>();

            foreach (var assembly in TestingManager.Instance.AssembliesForTesting)
            {
                if (canTestAll || string.Equals(testItemName, assembly.FullName))
                {
                    var exportedTypes = assembly.GetExportedTypes();
                    foreach (var type in exportedTypes)
                    {
                        if (type != null)
                        {
                            if (IsTypeForTesting(type, out var optionDictionary))
                                typesForTesting.Add(type, optionDictionary);
                        }
                    }
                }
            }

            var modelItem = e.Selection?.PrimarySelection;
            var passedCount = 0;
            var invalidObjectCount = 0;
            var exceptionCount = 0;
            var warningCount = 0;
            var resultList = new List<string>();
            // Tri-state dialog outcome: null keeps asking on each failure, true (Yes) logs later
            // failures without asking, false (No) stops the run. Since ??= only assigns while it
            // is null, Cancel on a first error leaves it null so the next error asks again, and
            // Yes after that silences the dialog.
            bool? showError = null;
            foreach (var keyValuePair in typesForTesting)
            {
                var type = keyValuePair.Key;
                try
                {
                    // The first pass keeps only writable, browsable, serialized properties
                    // declared exactly as object whose converter is more specific than the base
                    // TypeConverter. All other properties are skipped before any instance is
                    // created.
                    foreach (PropertyDescriptor propertyDescriptor in TypeDescriptor.GetProperties(type))
                    {
                        string message;
                        try
                        {
                            if (propertyDescriptor.IsReadOnly)
                                continue;
                            if (!propertyDescriptor.IsBrowsable)
                                continue;
                            if (propertyDescriptor.SerializationVisibility == DesignerSerializationVisibility.Hidden)
                                continue;
                            if (propertyDescriptor.PropertyType != typeof(Object))
                                continue;
                            var converter = propertyDescriptor.Converter;
                            if (string.Equals(converter.GetType()?.Name, "TypeConverter"))
                                continue;
                            // Instances are created anew for each property that passes the
                            // filters; a type yielding none is skipped here and reported as a
                            // warning in the second pass.
                            var objectInstances = UnitTestLibWrapper.CreateInstances(type, keyValuePair.Value);
                            if (!objectInstances.Any())
                                continue;
                            foreach (var valueObject in objectInstances)
                            {
                                // Only string values are tested, and a value passes when
                                // ConvertFromString raises no exception; the converted result is
                                // not compared.
                                if (propertyDescriptor.GetValue(valueObject) is string stringValue)
                                {
                                    try
                                    {
                                        converter.ConvertFromString(stringValue);
                                        passedCount++;
                                        message = string.Format(CultureInfo.CurrentCulture, "{0} {1}:{2} can be deserialize from string", "+", type.FullName, propertyDescriptor.Name);
                                        resultList.Add(message);
                                    }
                                    catch (Exception e1)
                                    {
                                        exceptionCount++;
                                        message = string.Format(CultureInfo.CurrentCulture, "{0} {1}:{2} cannot be deserialize from string: {4}, E: {3}", "!", type.FullName, propertyDescriptor?.Name ?? "(null)", e1, stringValue);
                                        resultList.Add(message);
                                        showError ??= ShowBadResult(message);
                                    }
                                }
                            }
                        }
                        catch (Exception e2)
                        {
                            exceptionCount++;
                            message = string.Format(CultureInfo.CurrentCulture, "{0} {1}:{2} E: {3}", "!", type.FullName, propertyDescriptor?.Name ?? "(null)", e2);
                            resultList.Add(message);
                            showError ??= ShowBadResult(message);
                        }
                        // After a No answer this loop ends, the second pass is skipped and the
                        // type loop breaks too, yet the results window still opens with what was
                        // gathered.
                        if (showError == false)
                            break;
                    }
                    // Type without instances
                    if (showError != false)
                    {
                        var objectInstances = UnitTestLibWrapper.CreateInstances(type, keyValuePair.Value);
                        if (!objectInstances.Any())
                        {
                            warningCount++;
                            string message;
                            if (type.GetCustomAttributes(typeof(ObsoleteAttribute), false).Any())
                                message = string.Format(CultureInfo.CurrentCulture, "{0} {1}:{2} E: {3}", ".", type.FullName, "N/A", "[Obsolete] No instance.");
                            else
                                message = string.Format(CultureInfo.CurrentCulture, "{0} {1}:{2} E: {3}", ".", type.FullName, "N/A", "No instance.");
                            resultList.Add(message);
                            showError ??= ShowBadResult(message);
                        }
                        else
                        {
                            foreach (var valueToDesign in objectInstances)
                            {
                                try
                                {
                                    // A WeakClone goes to the adjustment, which may replace what
                                    // gets saved; the instance itself remains the reference for
                                    // the comparison below.
                                    var testingAdjustment = TestingManager.GetAfterReadTestingAdjustment(ObjectUtilities.WeakClone(valueToDesign), out var valueToSave);

                                    // Completing the editing scope commits the value into the
                                    // selected item's Tag, so the read-back returns what the
                                    // designer model now holds.
                                    using (var modelEditingScope = modelItem.BeginEdit())
                                    {
                                        ComponentModelDesignUtilities.SaveValue(modelItem.Properties["Tag"], valueToSave, null, null);
                                        modelEditingScope.Complete();
                                    }

                                    var valueLoaded = modelItem.Properties["Tag"].GetModelItem()?.GetCurrentValue();

                                    // The adjustment that changed the saved value gets to undo
                                    // that change on the loaded value before comparing.
                                    if (testingAdjustment != null)
                                        valueLoaded = testingAdjustment.AdjustAfterRead(valueLoaded);

                                    if (ObjectUtilities.ValueEquals(valueToDesign, valueLoaded))
                                    {
                                        passedCount++;
                                        var message = string.Format(CultureInfo.CurrentCulture, "{0} {1}:{2}", "+", type.FullName, valueToDesign);
                                        resultList.Add(message);
                                    }
                                    else
                                    {
                                        invalidObjectCount++;
                                        var message = string.Format(CultureInfo.CurrentCulture, "{0} {1}:{2}", "-", type.FullName, valueToDesign);
                                        resultList.Add(message);
                                        XamlServices.Parse(XamlServices.Save(valueToDesign));
                                        showError ??= ShowBadResult(message);
                                    }
                                }
                                catch (Exception e1)
                                {
                                    exceptionCount++;
                                    var message = string.Format(CultureInfo.CurrentCulture, "{0} {1}:{2} E: {3}", "!", type.FullName, valueToDesign?.ToString() ?? "(null)", e1);
                                    resultList.Add(message);
                                    showError ??= ShowBadResult(message);
                                }
                                // Breaking here leaves the last saved instance in Tag, which is
                                // what lets the user inspect its XAML in the designer after
                                // choosing No.
                                if (showError == false)
                                    break;
                            }
                        }
                    }
                }
                catch (Exception e2)
                {
                    // Errors outside the inner handlers, such as from GetProperties or from the
                    // second pass's CreateInstances call, are counted once against the whole type.
                    exceptionCount++;
                    var message = string.Format(CultureInfo.CurrentCulture, "{0} {1}:{2} E: {3}", "!", type.FullName, "N/A", e2);
                    resultList.Add(message);
                    showError ??= ShowBadResult(message);
                }
                if (showError == false)
                    break;
            }
            // Inserted at index 0 so the summary heads the list; each following line starts with +
            // passed, - invalid, ! exception or . warning.
            var summaryMessage = string.Format(CultureInfo.CurrentCulture, "  Passed: {0} Invalid: {1} Exception: {2} Warnings: {3}", passedCount, invalidObjectCount, exceptionCount, warningCount);
            resultList.Insert(0, summaryMessage);
            ShowResults(string.Format(CultureInfo.CurrentCulture, "Tested: {0}", canTestAll ? "all assemblies" : testItemName), resultList);
        }

        private static void ShowResults([NotNull] string title, [NotNull] List<string> results)
        {
            var resultsWindow = new ResultsWindow();
            resultsWindow.SetResults(results);
            resultsWindow.Title = title;
            resultsWindow.Show();
        }

        [CanBeNull]
        private static bool? ShowBadResult([NotNull] string result)
        {
            var messageBoxResult = MessageBox.Show(result+"\n\nPress Yes to continue without stopping on error.\nPress No to break and watch XAML in designer.\nPress Cancel to continue to next error.",
                "Error during testing serialization to XAML in designer", MessageBoxButton.YesNoCancel, MessageBoxImage.Hand);
            switch (messageBoxResult)
            {
                case MessageBoxResult.No:
                    return false;
                case MessageBoxResult.Yes:
                    return true;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Accepts only concrete, non-generic types whose test record names the XAML serialization
        /// tester. The options are returned even when the answer is false, but are null for null,
        /// abstract or generic types.
        /// </summary>
        private static bool IsTypeForTesting([CanBeNull] Type type, [CanBeNull] out StringObjectDictionary optionDictionary)
        {
            if (type is null || type.IsAbstract || type.IsGenericType)
            {
                optionDictionary = null;
                return false;
            }
            _ = type.Name;
            // ReSharper disable once UseDeconstruction
            var typeRecord = UnitTestLibWrapper.GetTypeRecord(type);
            optionDictionary = typeRecord.OptionDictionary;
            if (typeRecord.TesterAttributeList is null)
                return false;
            foreach (var testerAttribute in typeRecord.TesterAttributeList)
            {
                if (testerAttribute is null)
                    continue;

                // The trailing comma ties the match to that exact type name followed by its
                // assembly part, so a tester whose name only begins the same way does not qualify.
                const string prefix = "BriviNex.UnitTestLib.Testers.XamlSerializationTester,";
                if (testerAttribute.TesterTypeName.StartsWith(prefix, StringComparison.Ordinal))
                    return true;
            }
            return false;
        }

        [UsedImplicitly]
        private void ObjectInvariant()
        {
            Debug.InvariantIsTrue(_serializeTestingMenuGroup != null, "_serializeTestingMenuGroup != null");
        }

    }
}
