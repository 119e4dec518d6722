/*
 * Applies registered property adjustments to an object graph, and fixes up values when objects are
 * cloned. AdjustObject walks each adjusted property whose behaviors survive the mask: it recurses
 * into Tracked values, rebuilds add/remove collections item by item, and finally passes the value
 * to AdjustValue. AdjustValue resets, retargets, clones or converts the value between value and
 * reference forms. The clones dictionary maps originals to their copies; GetObjectsForCloneName
 * fills such a map by pairing the properties of an original and its copy, and CloneValue looks
 * values up in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

using JetBrains.Annotations;

using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

using Debug = System.Diagnostics.Debug;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
	public static class PresentationAdjustmentUtilities
	{
		/// <summary>
		/// Null objects are ignored. Adjustments are fetched including inherited ones, and each
		/// property is looked up by name on the object's runtime type. A property is written back
		/// only when AdjustValue reports a change or the value was taken from the original.
		/// </summary>
		public static void AdjustObject([CanBeNull] object obj, PropertyBehaviors behaviorsMask,
			[CanBeNull] IPresentationContext presentationContext, [CanBeNull] Dictionary<object, object> clones)
		{
			if (obj == null)
				return;

			Type objType = obj.GetType();

			foreach (PropertyAdjustment propertyAdjustment in PresentationAdjustment.GetAdjustments(objType, true))
			{
				// For example, an adjustment with Tracked and Cloneable, run with a mask holding
				// only Tracked, applies Tracked alone to this property.
				PropertyBehaviors behaviors = propertyAdjustment.Behaviors & behaviorsMask;

				if (behaviors == 0)
					continue;

				PropertyInfo property = objType.GetPropertyOnNearestLevel(propertyAdjustment.Name);

				if (property == null)
					continue;

				#region Trackables

				object value = property.GetValue(obj);
				bool takenFromOriginal = false;

				//--- CloneableFromOriginal
				if ((behaviors & PropertyBehaviors.CloneableFromOriginal) != 0 && clones != null)
				{
					// Finds the original of obj by scanning the map's values, which is a linear
					// search, and the first entry whose clone is obj is used.
					foreach (KeyValuePair<object, object> kvp in clones)
					{
						if (kvp.Value == obj)
						{
							object originalObj = kvp.Key;
							// The original's property is read by the same name on the original's
							// own type, and the result is null when the original or that property
							// is missing.
							object originalValue = originalObj?.GetType().GetPropertyOnNearestLevel(propertyAdjustment.Name)?.GetValue(originalObj);

							//--- Now we know that originalValue corresponds to "value" of clonedObj or is null
							var valueArray = value as IList;
							// When both values are lists of equal length, the clone keeps its own
							// list. Slot i is replaced by the original's item i only when cloning
							// that item changes it. For example, with originals A and B and clones
							// holding only A to A2, slot 0 becomes A2 and slot 1 is left as it is.
							if (valueArray != null)
							{
								var originalValueArray = originalValue as IList;
								if (originalValueArray != null && (valueArray.Count == originalValueArray.Count))
								{
									for (int i = 0; i < originalValueArray.Count; i++)
									{
										object itemValue = originalValueArray[i];
										if (AdjustValue(presentationContext, clones, PropertyBehaviors.Cloneable, property, ref itemValue))
											valueArray[i] = itemValue;
									}
									// NOTE: Missing extra array elements fixup.
									break;
								}
							}
							// Values that are not lists, lists of different size, and lists whose
							// original is not a list are all replaced by the original's value,
							// even a null one. takenFromOriginal forces the final write-back even
							// when AdjustValue changes nothing.
							value = originalValue;
							takenFromOriginal = true;
							break;
						}
					}
				}

				//--- Tracked
				if ((behaviors & PropertyBehaviors.Tracked) != 0 && (value != null))
				{
					// A single value is adjusted recursively with the same mask. For an
					// enumerable, each element is adjusted instead of the collection itself.
					var valueEnumerable = value as IEnumerable;
					if (valueEnumerable == null)
						AdjustObject(value, behaviorsMask, presentationContext, clones);
					else
					{
						foreach (var subValue in valueEnumerable)
						{
							AdjustObject(subValue, behaviorsMask, presentationContext, clones);
						}
					}
				}

				#endregion

				#region IList

				//--- CloneableEnumerableAddRemove
				if ((behaviors & PropertyBehaviors.CloneableEnumerableAddRemove) != 0 && (value != null))
				{
					// The element type comes from the property's returned type. The owning object,
					// not the collection, must offer public Add and Remove methods that take
					// exactly that type, or this step is skipped.
					Type enumerableType = property.GetReturnedType()?.GetEnumerableType();
					if (enumerableType != null)
					{
						MethodInfo addMethod = objType.GetMethod("Add", new Type[] {enumerableType});
						MethodInfo removeMethod = objType.GetMethod("Remove", new Type[] {enumerableType});

						if (addMethod != null && removeMethod != null)
						{
							var valueEnumerable = value as IEnumerable;
							if (valueEnumerable != null)
							{
								// Items are copied to a list first, because calling Remove and Add
								// changes the collection while it is being walked.
								var items = valueEnumerable.Cast<object>().ToList();
								bool collectionChanged = false;

								foreach (var item in items)
								{
									object newValue = item;
									// Only items that cloning changes are swapped: the old item is
									// removed through the owner and the replacement added. Where
									// the replacement lands depends on the owner's Add.
									if (AdjustValue(presentationContext, clones, PropertyBehaviors.Cloneable, property, ref newValue))
									{
										removeMethod.Invoke(obj, new object[] { item });
										addMethod.Invoke(obj, new object[] { newValue });
										collectionChanged = true;
									}
								}

								if (collectionChanged)
								{
									// The property is read again, so the final AdjustValue and the
									// write-back see the rebuilt collection.
									value = property.GetValue(obj);
								}
							}
						}
					}
				}

				#endregion

				//--- The rest
				if (AdjustValue(presentationContext, clones, behaviors, property, ref value) || takenFromOriginal)
					property.SetValue(obj, value);
			}
		}

		[NotNull]
		public static object ConvertValueToReferenceType([NotNull] Type baseType, [NotNull] object value)
		{
			Always.RequiresNotNull(baseType, "baseType");
			Always.RequiresNotNull(value, "value");

			// Throws InvalidCastException when no reference type is registered for the exact base
			// type. A value already of exactly that reference type is returned unchanged, without
			// conversion.
			Type referenceType = PresentationAdjustment.GetReferenceType(baseType);
			if (referenceType == null)
				throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, Resource1.Adjustment_ReferenceTypeForTypeIsUnknownTextFormat, baseType));

			if (value.GetType() != referenceType)
			{
				value = ComponentModelDesignUtilities.ToReference(baseType, referenceType, value);
				if (value == null)
					throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, Resource1.Adjustment_CannotCreateReferenceTypeInstanceTextFormat, referenceType.FullName));
			}
			return value;
		}

		[NotNull]
		private static object ConvertNameToReferenceType([NotNull] Type baseType, [NotNull] string name)
		{
			Type referenceType = PresentationAdjustment.GetReferenceType(baseType);
			if (referenceType == null)
				throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, Resource1.Adjustment_ReferenceTypeForTypeIsUnknownTextFormat, baseType));

			// The reference type needs a public constructor that takes a single string, which
			// receives the name. Every path that cannot produce an instance ends in
			// InvalidCastException.
			var constructorInfo = referenceType.GetConstructor(new Type[] {typeof(string)});
			if (constructorInfo != null)
			{
				object value = constructorInfo.Invoke(new object[] {name});
				object referenceTypeInstance = ConvertToObjectWithReferenceSite(baseType, value);
				if (referenceTypeInstance != null)
					return referenceTypeInstance;
			}

			throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, Resource1.Adjustment_CannotCreateReferenceTypeInstanceTextFormat, referenceType.FullName));
		}

		[CanBeNull]
		public static object ConvertToObjectWithReferenceSite([NotNull] Type baseType, [CanBeNull] object reference)
		{
			Always.RequiresNotNull(baseType, "baseType");

			// Only an ISite reference is converted: a new baseType instance from its public
			// parameterless constructor takes that site, provided the instance is an IComponent.
			// Any other reference, or a baseType without such a constructor or that is not a
			// component, is returned as given.
			var site = reference as ISite;
			if (site != null)
			{
				var constructorInfo = baseType.GetConstructor(Type.EmptyTypes);
				object objectToReturn = constructorInfo?.Invoke(new object[0]);
				var componentToReturn = objectToReturn as IComponent;
				if (componentToReturn != null)
				{
					componentToReturn.Site = site;
					return objectToReturn;
				}
			}
			return reference;
		}

		[NotNull]
		private static object CloneValue([NotNull] object value, [CanBeNull] Dictionary<object, object> clones)
		{
			// Without a clones map nothing is cloned. A key that is present with a null clone also
			// yields the value itself.
			if (clones == null)
				return value;

			// First, try whether the value is directly in the dictionary
			object clonedObj;
			if (clones.TryGetValue(value, out clonedObj))
				return clonedObj ?? value;

			// Second, try whether the value is a reference of some item.
			var item = value as INamedReference;
			// A named reference whose current target has a non-null clone is rebuilt as a
			// reference of the same runtime type that points at the clone. It throws when that
			// reference cannot be created.
			if (item != null)
			{
				object itemValue = item.GetCurrentReference();
				if (itemValue != null)
				{
					if (clones.TryGetValue(itemValue, out clonedObj) && (clonedObj != null))
					{
						object result = ComponentModelDesignUtilities.ToReference(typeof(object), value.GetType(), clonedObj);
						if (result == null)
							throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, Resource1.Adjustment_CannotCreateReferenceTypeInstanceTextFormat, value.GetType().FullName));
						return result;
					}
				}
			}

			return value;
		}

		#region Clones

		public static bool IsRequestedCloningByDesignInstances([CanBeNull] object instance)
		{
			// Only PointBinding instances, including subclasses, request cloning.
			if (instance is PointBinding)
				return true;

			return false;
		}

		public static void GetObjectsForCloneName([NotNull] object originalObj, [NotNull] object clonedObj,
			[NotNull] Dictionary<object, object> subClones)
		{
			Always.RequiresNotNull(originalObj, "originalObj");
			Always.RequiresNotNull(clonedObj, "clonedObj");
			Always.RequiresNotNull(subClones, "subClones");

			Type originalObjType = originalObj.GetType();
			Type clonedObjType = clonedObj.GetType();

			// Pairs property values of an original and its clone by adjustment name, using only
			// the original's adjustments. Pairs are recorded for CloneName, and the method
			// recurses into them for Tracked.
			foreach (PropertyAdjustment propertyAdjustment in PresentationAdjustment.GetAdjustments(originalObjType, true))
			{
				PropertyBehaviors flagsMask = PropertyBehaviors.Tracked | PropertyBehaviors.CloneName;
				PropertyBehaviors flags = propertyAdjustment.Behaviors & flagsMask;

				if (flags == 0)
					continue;

				object originalValue = originalObjType.GetPropertyOnNearestLevel(propertyAdjustment.Name)?.GetValue(originalObj);
				if (originalValue == null)
					continue;

				object clonedValue = clonedObjType.GetPropertyOnNearestLevel(propertyAdjustment.Name)?.GetValue(clonedObj);
				if (clonedValue == null)
					continue;

				var originalValueEnumerable = originalValue as IEnumerable;
				var clonedValueEnumerable = clonedValue as IEnumerable;
				if ((originalValueEnumerable != null) && (clonedValueEnumerable != null))
				{
					var originalStaticValueList = originalValueEnumerable.Cast<object>().ToList();
					var clonedStaticValueList = clonedValueEnumerable.Cast<object>().ToList();

					// Enumerables are paired index by index up to the shorter length. For example,
					// 3 original items and 2 cloned ones pair items 0 and 1 only, and a null item
					// on either side skips that index.
					int length = originalStaticValueList.Count;
					if (length > clonedStaticValueList.Count)
						length = clonedStaticValueList.Count;

					for (int i = 0; i < length; i++)
					{
						object originalItem = originalStaticValueList[i];
						if (originalItem != null)
						{
							object clonedItem = clonedStaticValueList[i];
							if (clonedItem != null)
							{
								if ((flags & PropertyBehaviors.CloneName) != 0)
								{
									// An existing key is kept, so the first pairing found for an
									// original wins and a repeated original does not throw.
									if (!subClones.ContainsKey(originalItem))
										subClones.Add(originalItem, clonedItem);
								}
								if ((flags & PropertyBehaviors.Tracked) != 0)
								{
									GetObjectsForCloneName(originalItem, clonedItem, subClones);
								}
							}
						}
					}
				}
				else if ((originalValueEnumerable == null) && (clonedValueEnumerable == null))
				{
					// Reached only when neither value is enumerable; a pair where only one side is
					// enumerable is skipped entirely.
					if ((flags & PropertyBehaviors.CloneName) != 0)
					{
						if (!subClones.ContainsKey(originalValue))
							subClones.Add(originalValue, clonedValue);
					}
					if ((flags & PropertyBehaviors.Tracked) != 0)
					{
						GetObjectsForCloneName(originalValue, clonedValue, subClones);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Runs the behavior steps on value in a fixed order and returns whether value changed. The
		/// two reset steps return at once, while the later steps run in sequence, and each one sees
		/// what the one before left in value.
		/// </summary>
		private static bool AdjustValue([CanBeNull] IPresentationContext presentationContext, [CanBeNull] Dictionary<object, object> clones,
			PropertyBehaviors behaviors, [NotNull] PropertyInfo property, [CanBeNull] ref object value)
		{
			// Values to track result of the operation.
			bool changed = false;
			bool success = false;

			#region Clones

			// A value is reset to null when it is itself a key in clones, that is, an original, or
			// when any key has the same object name under ordinal comparison.
			if ((behaviors & PropertyBehaviors.ResetIfInClones) != 0)
			{
				if (clones != null && (value != null))
				{
					// First test: Is in the clones as a value (most probable).
					if (clones.ContainsKey(value))
					{
						value = null;
						return true;
					}

					// Second test: Contains identical name
					string valueName = PresentationComponentModelUtilities.GetObjectName(value);
					if (valueName != null)
					{
						foreach (object searchItem in clones.Keys)
						{
							string searchName = PresentationComponentModelUtilities.GetObjectName(searchItem);
							if (searchName != null && String.Equals(valueName, searchName, StringComparison.Ordinal))
							{
								value = null;
								return true;
							}
						}
					}
				}
			}

			#endregion

			//--- ResetBeforeSave
			if ((behaviors & PropertyBehaviors.ResetBeforeSave) != 0)
			{
				// ResetBeforeSave ends processing here, so later flags are never applied. It
				// reports a change only when there was a value to clear.
				if (value == null)
					return false;
				value = null;
				return true;
			}

			//--- SetToTargetElementBeforeEdit
			if ((behaviors & PropertyBehaviors.SetToTargetElementBeforeEdit) != 0)
			{
				// Fills only an empty property, and only with a target element that fits the
				// property type.
				if ((presentationContext?.TargetElement != null) && (value == null) && (property.PropertyType.IsInstanceOfType(presentationContext.TargetElement)))
				{
					value = presentationContext.TargetElement;
					changed = true;
				}
			}

			//--- ValueToReferenceMask
			if ((behaviors & PropertyBehaviors.ValueToReferenceMask) != 0)
			{
				// Marks the value as handled, so the default cloning below is skipped, even when
				// value is null.
				success = true;
				if (value != null)
				{
					object newValue = value;

					//--- Cloneable
					if ((behaviors & PropertyBehaviors.Cloneable) != 0)
						newValue = CloneValue(newValue, clones);

					//--- Value to reference
					newValue = ConvertValueToReferenceType(property.PropertyType, newValue);
					// Compared by reference, so a conversion that returns the same instance counts
					// as no change.
					if (value != newValue)
					{
						value = newValue;
						changed = true;
					}
				}
			}

			//--- ReferenceToValueMask
			if ((behaviors & PropertyBehaviors.ReferenceToValueMask) != 0)
			{
				success = true;
				if (value != null)
				{
					// A value with no name or an empty name clears success, so it falls through to
					// the default cloning below.
					string name = PresentationComponentModelUtilities.GetObjectName(value);
					if (!string.IsNullOrEmpty(name))
					{
						object valueFromName = null;
						//--- First simple but nonstandard way - check the list in NameResolver
						var namedReferenceProvider = presentationContext?.NameResolver as INamedReferenceProvider;
						if (namedReferenceProvider != null)
						{
							// Matching is by identity, not by name: the value is kept as it is
							// only when it is itself one of the resolver's references.
							foreach (object reference in namedReferenceProvider.NamedReferences)
							{
								if (reference == value)
								{
									valueFromName = value;
									break;
								}
							}
						}

						//--- Second hard but standard way - create a helper name reference and get its target object
						if (valueFromName == null)
						{
							// The temporary reference is attached to the presentation context so
							// that it can resolve its target, and it is disposed once the target
							// has been read.
							using (var namedReference = new NamedReference(name))
							{
								WpfSiteUtilities.SetPresentationContext(namedReference, presentationContext);
								valueFromName = namedReference.ProxiedObject;
							}
						}

						// When no target is found, the else branch builds a reference-type
						// instance from the name alone, which throws when the property type has no
						// registered reference type.
						if (valueFromName != null)
						{
							//--- Cloneable
							if ((behaviors & PropertyBehaviors.Cloneable) != 0)
							{
								valueFromName = CloneValue(valueFromName, clones);
							}

							if (value != valueFromName)
							{
								// The resolved object replaces the value only when the property
								// type accepts it. Otherwise it is wrapped in a new NamedReference
								// when proxies are supported, and the value is left unchanged when
								// they are not.
								if (property.PropertyType.IsInstanceOfType(valueFromName))
								{
									value = valueFromName;
									changed = true;
								}
								else if ((behaviors & PropertyBehaviors.ProxyIsSupported) != 0)
								{
									value = new NamedReference(name, valueFromName);
									changed = true;
								}
							}
						}
						else
						{
							// We cannot even deduce (in the standard way) the type of this object - just convert it to reference type and hope for the best.
							value = ConvertNameToReferenceType(property.PropertyType, name);
							changed = true;
						}
					}
					else
					{
						success = false;
					}
				}
			}


			//--- CloneableDefault
			if (!success)
			{
				// Default cloning applies only when neither mask step handled the value, for
				// example under Cloneable alone, or ReferenceToValue with an unnamed value.
				if ((behaviors & PropertyBehaviors.Cloneable) != 0)
				{
					if (value != null)
					{
						object newValue = CloneValue(value, clones);
						if (value != newValue)
						{
							value = newValue;
							changed = true;
						}
					}
				}
			}

			return changed;
		}
	}
}
