/*
 * Keeps static, process-wide registries that drive presentation adjustments. Per-class property
 * adjustments are delegated to a ClassAdjustments store. Base types are mapped to reference types
 * in an ordered list, and special adjustments are kept in a dictionary keyed by type. Registration
 * methods add to these stores, while GetAdjustments and GetReferenceType are read by the
 * adjustment utilities when values are converted or cloned.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
	public static class PresentationAdjustment
	{
		public static void AddProperty([NotNull] Type classType, [NotNull] PropertyAdjustment propertyAdjustment)
		{
			Always.RequiresNotNull(classType, "classType");
			Always.RequiresNotNull(propertyAdjustment, "propertyAdjustment");

			ClassAdjustments.AddProperty(classType, propertyAdjustment);
		}

		[NotNull]
		public static IEnumerable<PropertyAdjustment> GetAdjustments([NotNull] Type classType, bool inherited)
		{
			Always.RequiresNotNull(classType, "classType");

			return ClassAdjustments.GetAdjustments(classType, inherited);
		}

		#region Various

		[CanBeNull]
		public static Type GetReferenceType([NotNull] Type type)
		{
			Always.RequiresNotNull(type, "type");

			// Searches in list order and returns the first pair whose key equals the type exactly,
			// so a derived type does not match its base type's mapping.
			foreach (KeyValuePair<Type, Type> kvp in ReferenceTypes)
			{
				if (kvp.Key == type)
					return kvp.Value;
			}
			return null;
		}

		public static void AddReferenceType([NotNull] Type baseType, [NotNull] Type referenceType, bool toStart)
		{
			Always.RequiresNotNull(baseType, "baseType");
			Always.RequiresNotNull(referenceType, "referenceType");

			// Part of the list
			if (toStart)
			{
				// With toStart the pair is inserted at the front, so GetReferenceType finds it
				// before earlier mappings. The pair is still appended below, so the list then
				// holds it at both ends.
				ReferenceTypes.Insert(0, new KeyValuePair<Type, Type>(baseType, referenceType));
			}

			// All cases
			ReferenceTypes.Add(new KeyValuePair<Type, Type>(baseType, referenceType));
		}

		public static void AddSpecialAdjustment([NotNull] Type type, [NotNull] ISpecialAdjustment specialAdjustment)
		{
			Always.RequiresNotNull(type, "type");
			Always.RequiresNotNull(specialAdjustment, "specialAdjustment");

			// Dictionary.Add throws ArgumentException when the type already has a special
			// adjustment, so each type can be registered only once.
			SpecialAdjustments.Add(type, specialAdjustment);
		}

		#endregion

		#region Private utilities

		[UsedImplicitly]
		private static void ClassInvariant()
		{
		}

		#endregion

		#region Private data

		[NotNull] private static readonly ClassAdjustments ClassAdjustments = new ClassAdjustments();
		[NotNull] private static readonly List<KeyValuePair<Type, Type>> ReferenceTypes = new List<KeyValuePair<Type, Type>>();
		[NotNull] internal static readonly Dictionary<Type, ISpecialAdjustment> SpecialAdjustments = new Dictionary<Type, ISpecialAdjustment>();

		#endregion
	}
}
