/*
 * Reaches a separately deployed unit test library purely through reflection, loading its types by
 * assembly-qualified name while an assembly resolver searches test DLL directories. Those
 * directories are found once by walking a Test folder near each toolbox directory. The directory
 * list and the library's availability are both cached with double-checked locking on one shared
 * lock. GetTypeRecord and CreateInstances read tester metadata and build sample instances through
 * the library's members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Collections.Specialized;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox;
using BriviNex.BaseLib.Testing;

// ReSharper disable once CheckNamespace
namespace BriviNex.BaseLib.Presentation.Design.Testing
{
    internal static class UnitTestLibWrapper
    {
        [NotNull]
        private static readonly object UnitTestLibAssemblyLocker = new object();

        /// <summary>
        /// Set only after _testDllDirectories is assigned; as a volatile write, a reader that sees
        /// true also sees the stored list.
        /// </summary>
        private static volatile bool _testDllDirectoriesRetrieved;

        [CanBeNull]
        private static IEnumerable<string> _testDllDirectories;

        /// <summary>
        /// Carries the two fields read from the library's own record type, so callers need no
        /// reference to the library.
        /// </summary>
        public struct TypeRecord
        {
            [NotNull]
            public List<TesterAttribute> TesterAttributeList;

            [NotNull]
            public StringObjectDictionary OptionDictionary;

            [UsedImplicitly]
            private void ObjectInvariant()
            {
                Debug.InvariantIsTrue(TesterAttributeList != null, "TesterAttributeList != null");
                Debug.InvariantIsTrue(OptionDictionary != null, "OptionDictionary != null");
            }
        }

        /// <summary>
        /// Gets reference information on the specified type.
        /// </summary>
        /// <param name="typeUnderTest">The type.</param>
        /// <returns>Reference information on the type.</returns>
        public static TypeRecord GetTypeRecord([NotNull] Type typeUnderTest)
        {
            // The resolver gets the test DLL directories and is disposed when the method returns,
            // so the lookup and invocation below run while it is in place.
            using var assemblyResolver = new AppDomainAssemblyResolver();
            assemblyResolver.SearchDirectories = TestDllDirectories;

            var testSuiteType = Type.GetType("BriviNex.UnitTestLib.TestSuite, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff", false);

            // Every step is null-conditional, so a missing type, method or result falls back to a
            // new empty list and dictionary, keeping the struct's non-null rule; an empty list
            // makes IsTypeForTesting answer false.
            var typeRecord = testSuiteType?.GetMethod("GetTypeRecord", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)?.Invoke(null, new Object[] { typeUnderTest });
            var typeRecordType = typeRecord?.GetType();
            return new()
            {
                TesterAttributeList = typeRecordType?.GetField("TesterAttributeList")?.GetValue(typeRecord) as List<TesterAttribute> ?? new List<TesterAttribute>(),
                OptionDictionary = typeRecordType?.GetField("OptionDictionary")?.GetValue(typeRecord) as StringObjectDictionary ?? new StringObjectDictionary(),
            };
        }

        private static volatile bool _unitTestLibIsAvailable;
        private static volatile bool _unitTestLibIsAvailableRetrieved;

        public static bool IsAvailable()
        {
            // The unlocked check skips the lock once the answer is cached, and the locked re-check
            // stops two threads that both saw false from repeating the lookup. TestDllDirectories
            // takes the same lock again, which a Monitor allows on the same thread.
            if (!_unitTestLibIsAvailableRetrieved)
            {
                lock (UnitTestLibAssemblyLocker)
                {
                    if (!_unitTestLibIsAvailableRetrieved)
                    {
                        using var assemblyResolver = new AppDomainAssemblyResolver();
                        assemblyResolver.SearchDirectories = TestDllDirectories;
                        // A false answer is cached as well, so the library is not looked for again
                        // while this class stays loaded.
                        _unitTestLibIsAvailable = Type.GetType("BriviNex.UnitTestLib.TestSuite, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff", false) != null;
                        _unitTestLibIsAvailableRetrieved = true;
                    }
                }
            }
            return _unitTestLibIsAvailable;
        }

        [CanBeNull]
        private static IEnumerable<string> TestDllDirectories
        {
            get
            {
                if (!_testDllDirectoriesRetrieved)
                {
                    lock (UnitTestLibAssemblyLocker)
                    {
                        if (!_testDllDirectoriesRetrieved)
                        {
                            var directories = new List<string>();
                            var pendingDirectories = new List<string>();
                            var toolboxDirectories = ToolboxItemSource.GetToolboxDirectories(null);
                            foreach (var toolboxDirectory in toolboxDirectories)
                            {
                                var testDirectory = System.IO.Path.Combine(toolboxDirectory, @"..\..\Test");
                                if (System.IO.Directory.Exists(testDirectory))
                                    pendingDirectories.TryAddNew(testDirectory);
                            }

                            // Breadth-first walk over a list that grows while being read, hence
                            // the index loop rather than foreach. Only directories directly
                            // holding a .dll are kept: if only Test\A\B contains x.dll, Test and
                            // Test\A are walked but just Test\A\B is kept.
                            for (var pendingNameIndex = 0; pendingNameIndex < pendingDirectories.Count; pendingNameIndex++)
                            {
                                var directory = pendingDirectories[pendingNameIndex];
                                if (System.IO.Directory.GetFiles(directory, "*.dll").Any())
                                    directories.TryAddNew(directory);
                                var subdirectories = System.IO.Directory.GetDirectories(directory);
                                foreach (var subdirectory in subdirectories)
                                {
                                    if (subdirectory != null)
                                        pendingDirectories.TryAddNew(subdirectory);
                                }
                            }
                            _testDllDirectories = directories;
                            _testDllDirectoriesRetrieved = true;
                        }
                    }
                }
                return _testDllDirectories;
            }
        }

        /// <summary>
        /// Creates instances of the specified top-level type.
        /// </summary>
        /// <param name="typeUnderTest">The type to test. It must be a top-level type.</param>
        /// <param name="optionDictionary">The options to use in testing. Can be null.</param>
        [NotNull]
        public static object[] CreateInstances([NotNull] Type typeUnderTest, [CanBeNull] StringObjectDictionary optionDictionary)
        {
            var resultList = new List<object>();
            using var assemblyResolver = new AppDomainAssemblyResolver();
            assemblyResolver.SearchDirectories = TestDllDirectories;

            // throwOnError is true, so a missing library raises an exception instead of the empty
            // fallbacks of GetTypeRecord; the menu handler catches it and counts it as an
            // exception.
            var xamlSerializationTester = Activator.CreateInstance(Type.GetType("BriviNex.UnitTestLib.Testers.XamlSerializationTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff", true)!);
            var xamlSerializationTesterType = xamlSerializationTester?.GetType();
            // A null dictionary leaves the tester's own options untouched.
            if (optionDictionary != null)
                xamlSerializationTesterType?.GetProperty("OptionDictionary")?.SetValue(xamlSerializationTester, optionDictionary);
            xamlSerializationTesterType?.GetProperty("TypeUnderTest")?.SetValue(xamlSerializationTester, typeUnderTest);
            // The tester's non-public CreateInstance is called once per key of InstanceCreators,
            // and null results are dropped. If the property, dictionary or method is absent, an
            // empty array is returned.
            if (xamlSerializationTesterType?.GetProperty("InstanceCreators")?.GetValue(xamlSerializationTester) is System.Collections.IDictionary instanceCreatorDictionary)
            {
                var createInstanceMethodInfo = xamlSerializationTesterType.GetMethod("CreateInstance", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (createInstanceMethodInfo is not null)
                {
                    foreach (var instanceCreator in instanceCreatorDictionary.Keys)
                    {
                        if (createInstanceMethodInfo.Invoke(xamlSerializationTester, new Object[] { instanceCreator }) is object instance)
                            resultList.Add(instance);
                    }
                }
            }
            return resultList.ToArray();
        }

        [UsedImplicitly]
        private static void ClassInvariant()
        {
            Invariant.Require(UnitTestLibAssemblyLocker, nameof(UnitTestLibAssemblyLocker)).IsNotNull();
        }

    }
}
