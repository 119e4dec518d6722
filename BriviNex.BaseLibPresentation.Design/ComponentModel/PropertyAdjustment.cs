/*
 * Pairs a property name with its behavior flags, and neither can change after construction.
 * PresentationAdjustment registers these pairs, and the adjustment utilities read them by name and
 * flags.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
	[ComVisible(false)]
	public class PropertyAdjustment
	{
		public PropertyAdjustment([NotNull] string name, PropertyBehaviors behaviors)
		{
			Always.RequiresNotNull(name, "name");

			this._name = name;
			this._behaviors = behaviors;
		}

		[NotNull]
		[Description("Specifies property name.")]
		public string Name { [Pure] get { return this._name; } }

		[DefaultValue(0)]
		[Description("Specifies property behaviors.")]
		public PropertyBehaviors Behaviors { [Pure] get { return this._behaviors; } }

		// ReSharper disable once UnusedMember.Local
		private bool ShouldSerializeName()
		{
			// Under the ShouldSerialize naming convention, returning true makes designer
			// serialization always write Name.
			return true;
		}

		#region Private utilities

		[UsedImplicitly]
		private void ObjectInvariant()
		{
		}

		#endregion

		#region Private data

		[NotNull] private readonly string _name;
		private readonly PropertyBehaviors _behaviors;

		#endregion
	}
}
