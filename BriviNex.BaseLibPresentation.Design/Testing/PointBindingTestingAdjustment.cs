using System;
using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Testing
{
    /// <summary>
    /// An example of a test/regression testing adjustment for PointBinding.
    /// </summary>
    #region // ReSharper
    // ReSharper disable BadBracesSpaces
    #endregion
    internal class PointBindingTestingAdjustment : IBeforeSaveTestingAdjustment
    {
        /// <summary>
        /// Used to remedy a certain problem with test automation - that sometimes it can run out of memory.
        /// </summary>
        [CanBeNull] private readonly object _bindingGroup;

        /// <summary>
        /// Initial constructor.
        /// </summary>
        public PointBindingTestingAdjustment()
        {
        }

        /// <summary>
        /// Non-initial constructor.
        /// </summary>
        private PointBindingTestingAdjustment([CanBeNull] object bindingGroup)
        {
            // Holds the BindingGroup captured before save, to be put back after read.
            _bindingGroup = bindingGroup;
        }

        /// <summary>
        /// Implements IAfterReadTestingAdjustment.AdjustAfterRead.
        /// </summary>
        public object AdjustAfterRead(object value)
        {
            if (value == null)
            {
                return null;
            }

            // Make the (maybe) previously temporarily disconnected BindingGroup back in place.
            if (_bindingGroup != null)
            {
                // Copied back by reflection onto the read object; types without a public
                // BindingGroup property are left unchanged.
                PropertyInfo bindingGroupProperty = value.GetType().GetProperty("BindingGroup");
                if (_bindingGroup != null)
                {
                    bindingGroupProperty?.SetValue(value, _bindingGroup);
                }
            }

            return value;
        }

        /// <summary>
        /// Implements IBeforeSaveTestingAdjustment.BeforeSave.
        /// </summary>
        public IAfterReadTestingAdjustment BeforeSave(object value, out object valueToSave)
        {
            valueToSave = value;
            if (value == null)
            {
                return null;
            }

            Type type = value.GetType();
            // Matched by simple type name only, so any type named PointBinding in any namespace
            // qualifies. The value itself is always saved unchanged through valueToSave.
            if (string.Equals(type.Name, "PointBinding"))
            {
                PropertyInfo bindingGroupProperty = type.GetProperty("BindingGroup");
                // The BindingGroup is captured first so the returned adjustment can restore it
                // after the value is read back.
                PointBindingTestingAdjustment result = new PointBindingTestingAdjustment(bindingGroupProperty?.GetValue(value));

                // Detach it so that it is not published. This is not necessary in VS2012 but maybe for VS2013+
                if (result._bindingGroup != null)
                {
                    bindingGroupProperty?.SetValue(value, null);
                }

                return result;
            }

            return null;
        }
    }
}
