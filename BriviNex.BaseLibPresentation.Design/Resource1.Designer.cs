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

    

        internal static string Adjustment_CannotCreateReferenceTypeInstanceTextFormat
        {
            get { return ResourceManager.GetString("Adjustment_CannotCreateReferenceTypeInstanceTextFormat", resourceCulture); }
        }

        internal static string Adjustment_ReferenceTypeForTypeIsUnknownTextFormat
        {
            get { return ResourceManager.GetString("Adjustment_ReferenceTypeForTypeIsUnknownTextFormat", resourceCulture); }
        }

        internal static string CannotAddComponentWithoutNameTextFormat
        {
            get { return ResourceManager.GetString("CannotAddComponentWithoutNameTextFormat", resourceCulture); }
        }

        internal static string CannotCreateNewInstanceTextFormat
        {
            get { return ResourceManager.GetString("CannotCreateNewInstanceTextFormat", resourceCulture); }
        }

        internal static string ComponentNameAlreadyExistsTextFormat
        {
            get { return ResourceManager.GetString("ComponentNameAlreadyExistsTextFormat", resourceCulture); }
        }

        internal static string DesignerHost_DestroyComponentTransactionText
        {
            get { return ResourceManager.GetString("DesignerHost_DestroyComponentTransactionText", resourceCulture); }
        }

        internal static string FailedToGetDesignerForComponentTextFormat
        {
            get { return ResourceManager.GetString("FailedToGetDesignerForComponentTextFormat", resourceCulture); }
        }

        internal static string CannotSetNullNameText
        {
            get { return ResourceManager.GetString("CannotSetNullNameText", resourceCulture); }
        }

        internal static string ThereIsAlreadyComponentWithnameInContainerTextFormat
        {
            get { return ResourceManager.GetString("ThereIsAlreadyComponentWithnameInContainerTextFormat", resourceCulture); }
        }

        internal static string ComponentBagExtensionsPropertyNotFoundText
        {
            get { return ResourceManager.GetString("ComponentBagExtensionsPropertyNotFoundText", resourceCulture); }
        }

        internal static string ExtendeeMustHaveNameTextFormat
        {
            get { return ResourceManager.GetString("ExtendeeMustHaveNameTextFormat", resourceCulture); }
        }

        internal static string ExtensionsCollectionNotFoundText
        {
            get { return ResourceManager.GetString("ExtensionsCollectionNotFoundText", resourceCulture); }
        }

        internal static string LiveExtensionsAttachedPropertyNotFoundText
        {
            get { return ResourceManager.GetString("LiveExtensionsAttachedPropertyNotFoundText", resourceCulture); }
        }

        internal static string ModelItemCannotBeAsExtendeeTextFormat
        {
            get { return ResourceManager.GetString("ModelItemCannotBeAsExtendeeTextFormat", resourceCulture); }
        }

        internal static string SetExtendedPropertyHaveNoParentText
        {
            get { return ResourceManager.GetString("SetExtendedPropertyHaveNoParentText", resourceCulture); }
        }

        internal static string SetExtendedPropertyIsUnknownText
        {
            get { return ResourceManager.GetString("SetExtendedPropertyIsUnknownText", resourceCulture); }
        }

        internal static string DesignerHostWasNotCreatedText
        {
            get { return ResourceManager.GetString("DesignerHostWasNotCreatedText", resourceCulture); }
        }

        internal static string NameIsNotValidTextFormat
        {
            get { return ResourceManager.GetString("NameIsNotValidTextFormat", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_Title
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_Title", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_DisplayNameHeaderText
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_DisplayNameHeaderText", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_CurrentNodeInformationLabelFormat
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_CurrentNodeInformationLabelFormat", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_NodesListViewLabelFormat
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_NodesListViewLabelFormat", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_NodesTreeLabelFormat
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_NodesTreeLabelFormat", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_TreeNodeNumberOfBranchesAndLeavesTextFormat
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_TreeNodeNumberOfBranchesAndLeavesTextFormat", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_TreeNodeNumberOfBranchesTextFormat
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_TreeNodeNumberOfBranchesTextFormat", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_TreeNodeNumberOfChildrenIsUnknownTextFormat
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_TreeNodeNumberOfChildrenIsUnknownTextFormat", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_TreeNodeNumberOfLeavesTextFormat
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_TreeNodeNumberOfLeavesTextFormat", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_TurnNodeInformationPaneOnOffToolStripMenuItemText
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_TurnNodeInformationPaneOnOffToolStripMenuItemText", resourceCulture); }
        }

        internal static string ToolboxBrowsePresentation_TurnNodeInformationPaneOnOffToolStripMenuItemToolTipText
        {
            get { return ResourceManager.GetString("ToolboxBrowsePresentation_TurnNodeInformationPaneOnOffToolStripMenuItemToolTipText", resourceCulture); }
        }

        internal static string ToolboxBrowseSupport_RootNodeName
        {
            get { return ResourceManager.GetString("ToolboxBrowseSupport_RootNodeName", resourceCulture); }
        }

        internal static string ToolboxCategoryNode_UncategorizedText
        {
            get { return ResourceManager.GetString("ToolboxCategoryNode_UncategorizedText", resourceCulture); }
        }

        internal static string ToolboxItemNodeContent_NameLabel
        {
            get { return ResourceManager.GetString("ToolboxItemNodeContent_NameLabel", resourceCulture); }
        }

        internal static string ToolboxItemNodeContent_NamespaceLabel
        {
            get { return ResourceManager.GetString("ToolboxItemNodeContent_NamespaceLabel", resourceCulture); }
        }

        internal static string ToolboxItemNodeContent_AssemblyNameLabel
        {
            get { return ResourceManager.GetString("ToolboxItemNodeContent_AssemblyNameLabel", resourceCulture); }
        }

        internal static string ToolboxItemNodeContent_LanguageLabel
        {
            get { return ResourceManager.GetString("ToolboxItemNodeContent_LanguageLabel", resourceCulture); }
        }

        internal static string ToolboxItemNodeContent_EmptyLanguage
        {
            get { return ResourceManager.GetString("ToolboxItemNodeContent_EmptyLanguage", resourceCulture); }
        }

        internal static string ToolboxItemNodeContent_VersionLabel
        {
            get { return ResourceManager.GetString("ToolboxItemNodeContent_VersionLabel", resourceCulture); }
        }

        internal static string ToolboxItemNodeContent_CompanyLabel
        {
            get { return ResourceManager.GetString("ToolboxItemNodeContent_CompanyLabel", resourceCulture); }
        }

        internal static string ToolboxItemNodeContent_DirectoryLabel
        {
            get { return ResourceManager.GetString("ToolboxItemNodeContent_DirectoryLabel", resourceCulture); }
        }

        internal static string ToolboxItemNodeContent_Directory_GAC
        {
            get { return ResourceManager.GetString("ToolboxItemNodeContent_Directory_GAC", resourceCulture); }
        }

        internal static System.Drawing.Bitmap ResizeLeftUp
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ResizeLeftUp", resourceCulture); }
        }

        internal static System.Drawing.Bitmap ResizeLeftDown
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ResizeLeftDown", resourceCulture); }
        }

        internal static System.Drawing.Bitmap categorized
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("categorized", resourceCulture); }
        }
    }
}
