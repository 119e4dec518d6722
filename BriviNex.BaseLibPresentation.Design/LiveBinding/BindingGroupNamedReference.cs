/*
 * Stands in, as a binding group, for an object that is known only by name, resolving that object
 * lazily and re-raising its change notifications as changes of ProxiedObject. The name lives on a
 * NamedSite created at construction, and equality, hashing and ToString all go by that name. The
 * first read of ProxiedObject runs the private Reference getter: if no object was supplied, it
 * asks Converter to turn the site name into one, then subscribes to the result's PropertyChanged.
 * Dispose undoes that subscription, drops the reference and leaves a hollow shell whose Reference
 * is always null.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.ComponentModel.Referencing.Internal;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
	/// <remarks/>
	[Designable]
	[TypeConverter(typeof(AutoExtensibleComponentReferenceConverter<AbstractBindingGroup>))]
	[DisplayName("Binding Group Named Reference")]
	[Serializable]
	[CLSCompliant(true)]
	[ComVisible(false)]
	public sealed class BindingGroupNamedReference : AbstractBindingGroup, INamedReference, IObjectProxy
	{
		#region Construction and destruction

		/// <remarks/>
		public BindingGroupNamedReference([NotNull] string name)
			: this(Always.PassThroughNonNull(name, nameof(name)), null, null)
		{
		}

		/// <remarks/>
		public BindingGroupNamedReference([NotNull] string name, [NotNull] object reference)
			: this(Always.PassThroughNonNull(name, nameof(name)), Always.PassThroughNonNull(reference, nameof(reference)), null)
		{
		}

		/// <remarks/>
		public BindingGroupNamedReference([NotNull] BindingGroupNamedReference namedReference)
			: this(null, Always.PassThroughNonNull(namedReference, nameof(namedReference))._reference, namedReference.Site) // Read-only, no thread-safety needed
		{
		}

		/// <remarks/>
		public BindingGroupNamedReference([NotNull] INamedReference namedReference)
			: this(Always.PassThroughNonNull(namedReference, nameof(namedReference)).GetReferenceName(), namedReference.GetCurrentReference(), (namedReference as IComponent)?.Site)
		{
		}

		/// <summary>
		/// Every public constructor ends here. The name is taken from the argument, else from the
		/// given site, else it is empty. For example, the copy constructor passes a null name, so
		/// the copy takes the source's site name and shares its reference object.
		/// </summary>
		private BindingGroupNamedReference([CanBeNull] string name, [CanBeNull] object reference, [CanBeNull] ISite site)
		{
			Site = new NamedSite(this, name ?? site?.Name ?? "");
			_reference = reference;
		}

		/// <summary>
		/// Null until it is supplied or resolved by Reference; Dispose sets it back to null.
		/// </summary>
		[CanBeNull] private object _reference;

		/// <summary>
		/// Set only when Reference subscribed to the target's PropertyChanged, so that Dispose
		/// unsubscribes just what was subscribed.
		/// </summary>
		private bool _linked;
		private bool _disposed; // Write-once, thread-safe
		#endregion

		#region <<Serialization support>>

		/// <summary>
		/// Only base state is restored here; this constructor sets neither Site nor _reference
		/// itself.
		/// </summary>
		private BindingGroupNamedReference([NotNull] SerializationInfo info, StreamingContext context)
			: base(Check.PassThroughNonNull(info, nameof(info)), context)
		{
		}

		#endregion

		/// <remarks/>
		[NotNull]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Name
		{
			// The empty-string fallback keeps Name non-null when there is no site.
			get { return Site?.Name ?? ""; }
		}

		/// <remarks/>
		[CanBeNull]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string CustomReference
		{
			get { return base.CustomReference; }
		}

		/// <remarks/>
		[PropertyBehavior(true)]
		[CanBeNull]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TypeConverter Converter {get; set;} = new ReferenceConverter(typeof(object));

		/// <remarks/>
		public static bool operator ==([CanBeNull] BindingGroupNamedReference left, [CanBeNull] BindingGroupNamedReference right)
		{
			// The static object.Equals returns true for two nulls and false for one null;
			// otherwise it calls the Equals(object) override, so comparison is by name.
			return Equals(left, right);
		}

		/// <remarks/>
		public static bool operator !=([CanBeNull] BindingGroupNamedReference left, [CanBeNull] BindingGroupNamedReference right)
		{
			return !(Equals(left, right));
		}

		/// <summary>
		/// Returns the name of this reference.
		/// </summary>
		/// <returns>A string representation of the object.</returns>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Determines whether the specified <see cref="object" /> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			var castObj = obj as BindingGroupNamedReference;
			return (castObj != null) && Equals(castObj);
		}

		/// <summary>
		/// This method is provided to align with <see cref="Equals(object)">Object.Equals</see> overrides.
		/// </summary>
		public override int GetHashCode()
		{
			// Matches Equals, which compares only names; an unnamed instance hashes the empty
			// string.
			return Name.GetHashCode();
		}

#region Implementation of INamedReference

		/// <exclude/>
		[field: NonSerialized]
		[Browsable(false)]
		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged([CanBeNull] string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <inheritdoc cref="IObjectProxy.ProxiedObject" />
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object ProxiedObject
		{
			// Reading this property triggers lazy resolution through Reference. If the target is
			// itself a proxy, its proxied object is returned; otherwise, or when that is null, the
			// raw target is returned.
			get { return (Reference as IObjectProxy)?.ProxiedObject ?? _reference; }
		}

		#endregion

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		public override object Clone()
		{
			return DeepClone();
		}

		/// <exception cref="SecurityException">A caller higher in the call stack does not have the required permissions.</exception>
		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Always.RequiresNotNull(info, nameof(info));
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Determines whether the specified <see cref="BindingGroupNamedReference" /> is equal to this instance.
		/// </summary>
		private bool Equals([NotNull] BindingGroupNamedReference other)
		{
			if (ReferenceEquals(this, other))
				return true;
			// Ordinal string equality, so "a" and "A" are different references.
			return Equals(other.Name, Name);
		}

		[NotNull]
		private BindingGroupNamedReference DeepClone()
		{
			return new BindingGroupNamedReference(this);
		}

		[CanBeNull]
		private object Reference
		{
			get
			{
				// Once disposed, no new resolution or subscription can happen.
				if (_disposed)
					return null; // Makes this object a "hollow shell"
				if (_reference == null)
				{
					if (Converter != null)
					{
						// Lets the converter see the site, and through it the container, when
						// looking the name up.
						var context = new SiteTypeDescriptorContext(Site);
						object converted = null;
						// If the converter cannot convert from a string, converted stays null and
						// _reference stays unresolved.
						if (Converter.CanConvertFrom(context, typeof(string)))
							converted = Converter.ConvertFrom(context, CultureInfo.InvariantCulture, Site?.Name);
						// When the converter returns another named reference, that reference's
						// current target is stored rather than the wrapper itself.
						var namedReference = converted as INamedReference;
						if (namedReference != null)
							_reference = namedReference.GetCurrentReference();
						else
							_reference = converted;
					}
					// When resolution yields null, nothing is stored, and the next read tries
					// again.
					if (_reference != null)
					{
						var referenceAsINotifyPropertyChanged = _reference as INotifyPropertyChanged;
						if (referenceAsINotifyPropertyChanged != null)
						{
							referenceAsINotifyPropertyChanged.PropertyChanged += Reference_PropertyChanged;
							_linked = true;
						}
						// Reading ProxiedObject re-enters this getter, but _reference is already
						// set by now, so there is no second resolution and no loop.
						if (ProxiedObject != null)
							OnPropertyChanged(nameof(ProxiedObject));
					}
				}
				return _reference;
			}
		}

		private void Reference_PropertyChanged([NotNull] object sender, [NotNull] PropertyChangedEventArgs e)
		{
			// A null or empty property name means that all properties changed, so it is forwarded
			// too.
			if (string.IsNullOrEmpty(e.PropertyName) || String.Equals(e.PropertyName, nameof(ProxiedObject)))
				OnPropertyChanged(nameof(ProxiedObject));
		}

		#region Implementation of IDisposable

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			// A second Dispose call does nothing.
			if (!_disposed)
			{
				if (_linked)
				{
					var referenceAsINotifyPropertyChanged = _reference as INotifyPropertyChanged;
					if (referenceAsINotifyPropertyChanged != null)
						referenceAsINotifyPropertyChanged.PropertyChanged -= Reference_PropertyChanged;
					_linked = false;
				}
				// This is computed before _reference is cleared, because ProxiedObject reads it;
				// listeners are notified only if there was a target to lose.
				bool signalProxiedObjectChanged = _reference != null && ProxiedObject != null;
				_reference = null; // Makes this object a "hollow shell"
				_disposed = true;
				if (signalProxiedObjectChanged)
					OnPropertyChanged(nameof(ProxiedObject));
				base.Dispose(disposing);
			}
		}

		#endregion

		/// <inheritdoc cref="INamedReference.GetReferenceName"/>
		public string GetReferenceName()
		{
			return Name;
		}

		/// <inheritdoc cref="INamedReference.GetCurrentReference"/>
		public object GetCurrentReference()
		{
			// Unlike ProxiedObject, this returns the raw field without triggering resolution, so
			// it can be null before the first ProxiedObject read.
			return _reference;
		}
	}
}
