/*
 * Holds the last values chosen in the Alarms and Events design-time editors as static properties,
 * so they are shared across all editor instances. The editors in this namespace read CategoryId to
 * preset their dialogs and write AttributeId, CategoryId, ConditionName or NodeDescriptor after
 * the user confirms with OK. The InvalidValue and ValidValue attributes only list sample values
 * for tests.
 */
using System;
using System.Diagnostics;

using JetBrains.Annotations;

using BriviNex.BaseLib.Testing;
using BriviNex.EasyOpc.AlarmsAndEvents;

namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
{

/// <summary>
/// Provides static members for remembering recent values used.
/// </summary>
public static class RecentValues
{
	/// <summary>
	/// AttributeId
	/// </summary>
	[InvalidValue(Int64.MinValue, typeof(ArgumentOutOfRangeException))]
	[InvalidValue(Int32.MinValue, typeof(ArgumentOutOfRangeException))]
	[InvalidValue(-2000, typeof(ArgumentOutOfRangeException))]
	[InvalidValue(-1, typeof(ArgumentOutOfRangeException))]
	[InvalidValue(4294967296L, typeof(ArgumentOutOfRangeException))]
	[InvalidValue(Int64.MaxValue, typeof(ArgumentOutOfRangeException))]
	[ValidValue(0L)]
	[ValidValue(1L)]
	[ValidValue(1000L)]
	[ValidValue(99999999L)]
	[ValidValue(4294967294L)]
	[ValidValue(4294967295L)]
	public static long AttributeId { get; set; }

	/// <summary>
	/// CategoryId
	/// </summary>
	[InvalidValue(Int64.MinValue, typeof(ArgumentOutOfRangeException))]
	[InvalidValue(Int32.MinValue, typeof(ArgumentOutOfRangeException))]
	[InvalidValue(-2000, typeof(ArgumentOutOfRangeException))]
	[InvalidValue(-1, typeof(ArgumentOutOfRangeException))]
	[InvalidValue(4294967296L, typeof(ArgumentOutOfRangeException))]
	[InvalidValue(Int64.MaxValue, typeof(ArgumentOutOfRangeException))]
	[ValidValue(0L)]
	[ValidValue(1L)]
	[ValidValue(1000L)]
	[ValidValue(99999999L)]
	[ValidValue(4294967294L)]
	[ValidValue(4294967295L)]
	public static long CategoryId { get; set; }

	/// <summary>
	/// Condition name
	/// </summary>
	[CanBeNull]
	public static string ConditionName { get; set; }

	/// <summary>
	/// NodeDescriptor
	/// </summary>
	[CanBeNull]
	public static AENodeDescriptor NodeDescriptor
	{
		// Returns the stored instance itself, so a caller that changes it also changes the
		// remembered value.
		get => _nodeDescriptor;
		// A null value is stored as null and never passed to the constructor, which clears the
		// remembered descriptor.
		set => _nodeDescriptor = value == null ? null : new AENodeDescriptor(value); // Store a copy
	}
	/// <summary>
	/// Backing field for NodeDescriptor, hidden from the debugger; only the property reads or
	/// writes it.
	/// </summary>
	[CanBeNull]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static BriviNex.EasyOpc.AlarmsAndEvents.AENodeDescriptor _nodeDescriptor;

	/// <summary>
	/// Subcondition name
	/// </summary>
	[CanBeNull]
	public static string SubconditionName { get; set; }
}

} // namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
