using System.Resources;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource1
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;


        internal Resource1()
        {
        }


        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriviNex.BaseLib.Presentation.Design.LiveBinding.Resource1", typeof(Resource1).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }


        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }


        internal static string BindingContextMenuProvider_BindToPointMenuAction_DisplayNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_BindToPointMenuAction_DisplayNameTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_BindToPointMenuGroup_DisplayNameText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_BindToPointMenuGroup_DisplayNameText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_CollectionModelItemNotFoundText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_CollectionModelItemNotFoundText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_EditAllLiveBindingsMenuAction_DisplayNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_EditAllLiveBindingsMenuAction_DisplayNameTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_EditAllLiveBindingsMenuGroup_DisplayNameText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_EditAllLiveBindingsMenuGroup_DisplayNameText", resourceCulture);

            }
        }


        internal static string BindingContextMenuProvider_EditLiveBindings_CannotSetComponentBagForSomeObjects_DataKeyTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_EditLiveBindings_CannotSetComponentBagForSomeObjects_DataKeyTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_EditLiveBindings_CannotSetComponentBagForSomeObjectsText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_EditLiveBindings_CannotSetComponentBagForSomeObjectsText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_EditLiveBindings_UnknownObjectTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_EditLiveBindings_UnknownObjectTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_EditLiveBindingsMenuAction_DisplayNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_EditLiveBindingsMenuAction_DisplayNameTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_EditLiveBindingsMenuGroup_DisplayNameText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_EditLiveBindingsMenuGroup_DisplayNameText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_EditLiveComponentBag_ComponentBagPropertyNotFoundText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_EditLiveComponentBag_ComponentBagPropertyNotFoundText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_EditLiveComponentBagMenuAction_DisplayNameText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_EditLiveComponentBagMenuAction_DisplayNameText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_IncompleteMenuActionText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_IncompleteMenuActionText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_LiveBindingMenuGroup_DisplayNameText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_LiveBindingMenuGroup_DisplayNameText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_NoElementIsSelectedText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_NoElementIsSelectedText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_OnlineDesignMenuAction_DisplayNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_OnlineDesignMenuAction_DisplayNameTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_OnlineDesignMenuGroup_DisplayNameText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_OnlineDesignMenuGroup_DisplayNameText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_RemoveLiveBindingsMenuAction_DisplayNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_RemoveLiveBindingsMenuAction_DisplayNameTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_RemoveLiveBindingsMenuGroup_DisplayNameText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_RemoveLiveBindingsMenuGroup_DisplayNameText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_SelectionLiveBindingMenuGroup_DisplayNameText
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_SelectionLiveBindingMenuGroup_DisplayNameText", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_SingleBindToPointMenuAction_DisplayNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_SingleBindToPointMenuAction_DisplayNameTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_SingleEditAllLiveBindingsMenuAction_DisplayNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_SingleEditAllLiveBindingsMenuAction_DisplayNameTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_SingleEditLiveBindingsMenuAction_DisplayNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_SingleEditLiveBindingsMenuAction_DisplayNameTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_SingleOnlineDesignMenuAction_DisplayNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_SingleOnlineDesignMenuAction_DisplayNameTextFormat", resourceCulture);
            }
        }


        internal static string BindingContextMenuProvider_SingleRemoveLiveBindingsMenuAction_DisplayNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingContextMenuProvider_SingleRemoveLiveBindingsMenuAction_DisplayNameTextFormat", resourceCulture);
            }
        }


        internal static string BindingExtenderNotFoundTextFormat
        {
            get
            {
                return ResourceManager.GetString("BindingExtenderNotFoundTextFormat", resourceCulture);
            }
        }


        internal static string ElementNotFoundTextFormat
        {
            get
            {
                return ResourceManager.GetString("ElementNotFoundTextFormat", resourceCulture);
            }
        }


        internal static string ExtendeeMustHaveNameTextFormat
        {
            get
            {
                return ResourceManager.GetString("ExtendeeMustHaveNameTextFormat", resourceCulture);
            }
        }


        internal static string Metadata_BindingGroupsEditorMembersText
        {
            get
            {
                return ResourceManager.GetString("Metadata_BindingGroupsEditorMembersText", resourceCulture);
            }
        }


        internal static string Metadata_BindingGroupsEditorTitleText
        {
            get
            {
                return ResourceManager.GetString("Metadata_BindingGroupsEditorTitleText", resourceCulture);
            }
        }


        internal static string ModelItemCannotBeAsExtendeeTextFormat
        {
            get
            {
                return ResourceManager.GetString("ModelItemCannotBeAsExtendeeTextFormat", resourceCulture);
            }
        }


        internal static string NoExtenderText
        {
            get
            {
                return ResourceManager.GetString("NoExtenderText", resourceCulture);

            }
        }


        internal static string RootElementNotFoundText
        {
            get
            {
                return ResourceManager.GetString("RootElementNotFoundText", resourceCulture);
            }
        }


        internal static string SetBindingBagEditor_ExtendeeNotFoundText
        {
            get
            {
                return ResourceManager.GetString("SetBindingBagEditor_ExtendeeNotFoundText", resourceCulture);
            }
        }


        internal static string WPFLiveBindingDefaultInitializer_EditingScope_RemoveWPFLiveBindingControlText
        {
            get
            {
                return ResourceManager.GetString("WPFLiveBindingDefaultInitializer_EditingScope_RemoveWPFLiveBindingControlText", resourceCulture);
            }
        }
    }
}
