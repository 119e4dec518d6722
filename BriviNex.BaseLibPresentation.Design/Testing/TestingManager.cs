/*
 * Holds the process-wide list of assemblies offered by the designer testing menu and a type-keyed
 * table of adjustments applied around saving and reading values. Both are reached through static
 * members. The assembly list sits behind a lock and is handed out as a copy, while the adjustment
 * table is a plain static dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Testing;
using BriviNex.BaseLib.Utilities;

// ReSharper disable once CheckNamespace
namespace BriviNex.BaseLib.Presentation.Design.Testing
{
    /// <summary>
    /// Testing manager.
    /// </summary>
    [TesterAttribute("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    public class TestingManager
    {
        // Singleton
        [NotNull]
        internal static TestingManager Instance = new TestingManager();
        /// <summary>
        /// Keyed by the type an adjustment applies to; lookups match any value that is an instance
        /// of the key, including derived types.
        /// </summary>
        [NotNull]
        internal static readonly Dictionary<Type, ITestingAdjustment> TestingAdjustments = new Dictionary<Type, ITestingAdjustment>();

        [NotNull]
        private readonly List<Assembly> _assembliesForTesting = new List<Assembly>();

        [NotNull]
        private readonly object _assembliesForTestingLock = new object();

        private TestingManager()
        {
            // Singleton
        }

        /// <summary>
        /// Registers an assembly for testing.
        /// </summary>
        /// <param name="assembly">The assembly to register for testing.</param>
        /// <remarks>
        /// The assembly must be already loaded when this method is called.
        /// </remarks>
        public static void RegisterAssembly([NotNull] Assembly assembly)
        {
            Always.RequiresNotNull(assembly, nameof(assembly));

            Instance.RegisterAssemblyInternal(assembly);
        }

        /// <summary>
        /// Dictionary.Add throws if the type already has an adjustment, so each type holds at most
        /// one.
        /// </summary>
        public static void AddTestingAdjustment([NotNull] Type type, [NotNull] ITestingAdjustment testingAdjustment)
        {
            Always.RequiresNotNull(type, nameof(type));
            Always.RequiresNotNull(testingAdjustment, nameof(testingAdjustment));

            TestingAdjustments.Add(type, testingAdjustment);
        }

        [CanBeNull]
        public static IAfterReadTestingAdjustment GetAfterReadTestingAdjustment([CanBeNull] object value, [CanBeNull] out object valueToSave)
        {
            valueToSave = value;

            if (value == null)
                return null;

            foreach (var pair in TestingAdjustments)
            {
                if (pair.Key.IsInstanceOfType(value))
                    return (pair.Value as IBeforeSaveTestingAdjustment)?.BeforeSave(value, out valueToSave);
            }
            return null;
        }

        [UsedImplicitly]
        private static void ClassInvariant()
        {
            Invariant.Require(Instance, nameof(Instance)).IsNotNull();
            Invariant.Require(TestingAdjustments, nameof(TestingAdjustments)).IsNotNull();
        }

        [NotNull]
        public IEnumerable<Assembly> AssembliesForTesting
        {
            get
            {
                lock (_assembliesForTestingLock)
                {
                    // The snapshot returned by ToArray under the lock lets callers enumerate while
                    // another thread registers an assembly.
                    return _assembliesForTesting.ToArray();
                }
            }
        }

        private void RegisterAssemblyInternal([NotNull] Assembly assembly)
        {
            // The duplicate check and the add share one lock, so two concurrent registrations of
            // the same assembly cannot both pass the check.
            lock (_assembliesForTestingLock)
            {
                // Avoid duplicates
                if (_assembliesForTesting.Contains(assembly))
                    return;
                _assembliesForTesting.Add(assembly);
            }
        }

        [UsedImplicitly]
        private void ObjectInvariant()
        {
            Debug.InvariantIsTrue(_assembliesForTesting != null, "_assemblyForTesting != null");
            Debug.InvariantIsTrue(_assembliesForTestingLock != null, "_assembliesForTestingLock != null");
        }

    }
}
