/*
 * Gives property editors a minimal type-descriptor context that carries the edited property and
 * its instance. Through GetService it hands out only a reference service and a designer host. It
 * has no container, its change notification does nothing, and OnComponentChanging always allows
 * the change.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
	internal class EditorTypeDescriptorContext : ITypeDescriptorContext
	{
		public EditorTypeDescriptorContext([CanBeNull] PropertyDescriptor propertyDescriptor,
			[CanBeNull] object instance, [CanBeNull] IReferenceService referenceService,
			[CanBeNull] IDesignerHost designerHost)
		{
			PropertyDescriptor = propertyDescriptor;
			Instance = instance;
			_referenceService = referenceService;
			_designerHost = designerHost;
		}

		#region Part of ITypeDescriptorContext

		[CanBeNull]
		public IContainer Container
		{
			get { return null; }
		}

		[CanBeNull]
		public object Instance { get; private set; }

		public PropertyDescriptor PropertyDescriptor { get; private set; }

		#endregion

		#region Part of IServiceProvider

		[CanBeNull]
		public object GetService([NotNull] Type serviceType)
		{
			// The requested type must equal the service interface exactly, so any other type
			// yields null. A service that was passed to the constructor as null is also returned
			// as null.
			if (serviceType == typeof(IReferenceService))
				return _referenceService;
			else if (serviceType == typeof(IDesignerHost))
				return _designerHost;
			else
			return null;
		}

		#endregion

		#region Part of ITypeDescriptorContext

		public void OnComponentChanged()
		{
		}

		public bool OnComponentChanging()
		{
			return true;
		}

		#endregion

		[CanBeNull] private readonly IReferenceService _referenceService;
		[CanBeNull] private readonly IDesignerHost _designerHost;
	}
}
