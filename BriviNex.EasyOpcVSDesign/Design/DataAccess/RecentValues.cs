using JetBrains.Annotations;

using BriviNex.EasyOpc.DataAccess;

namespace BriviNex.EasyOpc.Design.DataAccess
{

/// <summary>
/// The OPC DA values that the editors used last, which the next edit starts from. The setters
/// keep copies, so that later changes of the caller's descriptor don't change them.
/// </summary>
public static class RecentValues
{
	/// <summary>
	/// The item used last; null when not set.
	/// </summary>
	[CanBeNull]
	public static DANodeDescriptor NodeDescriptor
	{
		get { return _nodeDescriptor; }
		set { _nodeDescriptor = (value == null) ? null : new DANodeDescriptor(value); }
	}
	[CanBeNull]
	private static DANodeDescriptor _nodeDescriptor;

	/// <summary>
	/// The property used last; null when not set. The getter gives the copy kept, which may be
	/// changed in place.
	/// </summary>
	[CanBeNull]
	public static DAPropertyDescriptor PropertyDescriptor
	{
		get { return _propertyDescriptor; }
		set { _propertyDescriptor = (value == null) ? null : new DAPropertyDescriptor(value); }
	}
	[CanBeNull]
	private static DAPropertyDescriptor _propertyDescriptor;
}

} // namespace BriviNex.EasyOpc.Design.DataAccess
