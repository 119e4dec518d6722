using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace BriviNex.BaseLib.Presentation.Design
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resource1
    {
        private static ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal Resource1()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    var temp = new ResourceManager("BriviNex.BaseLib.Presentation.Design.Resource1", typeof(Resource1).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
    
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string IsolatedDomain_CannotCreateIsolatedFacadeInstanceTextFormat
        {
            get { return ResourceManager.GetString("IsolatedDomain_CannotCreateIsolatedFacadeInstanceTextFormat", resourceCulture); }
        }

        internal static string IsolatedDomain_CannotCreateNewApplicationDomainText
        {
            get { return ResourceManager.GetString("IsolatedDomain_CannotCreateNewApplicationDomainText", resourceCulture); }
        }

        internal static string IsolatedDomain_CannotRetrieveIsolatedFacadeFullNameTextFormat
        {
            get { return ResourceManager.GetString("IsolatedDomain_CannotRetrieveIsolatedFacadeFullNameTextFormat", resourceCulture); }
        }

        internal static string NamedValueCollectionEditor_CannotSaveExtenderPropertiesText
        {
            get { return ResourceManager.GetString("NamedValueCollectionEditor_CannotSaveExtenderPropertiesText", resourceCulture); }
        }

        internal static string NamedValueCollectionEditor_CollectionModelItemNotFoundText
        {
            get { return ResourceManager.GetString("NamedValueCollectionEditor_CollectionModelItemNotFoundText", resourceCulture); }
        }

        internal static string NamedValueCollectionEditor_CollectionModelPropertyDoesNotCcontainCollectionText
        {
            get { return ResourceManager.GetString("NamedValueCollectionEditor_CollectionModelPropertyDoesNotCcontainCollectionText", resourceCulture); }
        }

        internal static string NamedValueCollectionEditor_EditingScopeDescription_CreateValueInContentPropertyText
        {
            get { return ResourceManager.GetString("NamedValueCollectionEditor_EditingScopeDescription_CreateValueInContentPropertyText", resourceCulture); }
        }

        internal static string NamedValueCollectionEditor_FailedtoObtainInformationText
        {
            get { return ResourceManager.GetString("NamedValueCollectionEditor_FailedtoObtainInformationText", resourceCulture); }
        }

        internal static string NamedValueCollectionEditor_InstanceNotFound
        {
            get { return ResourceManager.GetString("NamedValueCollectionEditor_InstanceNotFound", resourceCulture); }
        }

        internal static string NamedValueCollectionEditor_ModelPropertyCollectionNotFoundText
        {
            get { return ResourceManager.GetString("NamedValueCollectionEditor_ModelPropertyCollectionNotFoundText", resourceCulture); }
        }

        internal static string NamedValueCollectionEditor_ModelServiceNotFoundText
        {
            get { return ResourceManager.GetString("NamedValueCollectionEditor_ModelServiceNotFoundText", resourceCulture); }
        }

        internal static string NamedValueCollectionEditor_PrimarySelectionNotFoundText
        {
            get { return ResourceManager.GetString("NamedValueCollectionEditor_PrimarySelectionNotFoundText", resourceCulture); }
        }

        internal static string NamedValueCollectionEditor_VerifyBaseLibReferenceText
        {
            get { return ResourceManager.GetString("NamedValueCollectionEditor_VerifyBaseLibReferenceText", resourceCulture); }
        }

        internal static string RootElementNotFoundText
        {
            get { return ResourceManager.GetString("RootElementNotFoundText", resourceCulture); }
        }

    }
}
