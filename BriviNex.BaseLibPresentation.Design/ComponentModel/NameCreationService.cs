/*
 * Creates and validates component names. CreateName starts from the type's short name and lets
 * NameScopeHelper.GetNewUniqueName produce a variant that is not taken. It checks availability
 * against the verification service when one was given, otherwise against the container's
 * components, otherwise against an empty set. IsValidName accepts only non-empty names that start
 * with a letter and contain nothing but letters and digits; ValidateName throws ArgumentException
 * for any other name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;

using JetBrains.Annotations;

using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    [PublicAPI]
    internal class NameCreationService : INameCreationService
    {
        #region Private Fields

        [CanBeNull]
        private readonly INameVerificationService _nameVerificationService;

        #endregion


        #region Constructors and Destructors

        public NameCreationService([CanBeNull] INameVerificationService nameVerificationService)
        {
            _nameVerificationService = nameVerificationService;
        }

        #endregion


        #region INameCreationService Members

        [NotNull]
        public string CreateName([CanBeNull] IContainer container, [NotNull] Type dataType)
        {
            string name = dataType.Name;
            if (_nameVerificationService != null)
            {
                // The verification service takes priority over the container. With DesignerHost as
                // the service, names registered through an IReferenceService also count as taken.
                return NameScopeHelper.GetNewUniqueName(name, _nameVerificationService.ContainsName);
            }
            if (container?.Components != null) // no need to check separately if we have a container or not
            {
                // The lambda reads container.Components on every call. With DesignerHost that
                // builds a fresh snapshot each time, so it reflects the current contents.
                Func<string, bool> nameExists = candidate => container.Components[candidate] != null;
                return NameScopeHelper.GetNewUniqueName(name, nameExists);
            }

            // no name verification service and no components? derive the name from the class name alone
            return NameScopeHelper.GetNewUniqueName(name, Enumerable.Empty<string>());
        }

        public void ValidateName([CanBeNull] string name)
        {
            if (!IsValidName(name))
            {
                throw new ArgumentException(
                    String.Format(CultureInfo.CurrentCulture, Resource1.NameIsNotValidTextFormat, name));
            }
        }

        public bool IsValidName([CanBeNull] string name)
        {
            // Examples: "button1" passes, "1button" fails the first-letter test, and "my_button"
            // fails the final test because '_' is neither a letter nor a digit.
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }

            if (!Char.IsLetter(name, 0))
            {
                return false;
            }

            if (name.StartsWith("_", StringComparison.Ordinal))
            {
                return false;
            }

            // The element t is ignored; each index i is tested with Char.IsLetterOrDigit, and any
            // failing position makes the name invalid.
            return !name.Where((t, i) => !Char.IsLetterOrDigit(name, i)).Any();
        }

        #endregion
    }
}
