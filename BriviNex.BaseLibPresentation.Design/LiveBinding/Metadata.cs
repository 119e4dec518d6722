/*
 * Registers the design-time behaviour of the live binding types. The constructor runs only if
 * MetadataManager allows attributes to be added. It sets per-property behaviour flags with
 * PresentationAdjustment, maps binding-related types to named reference types in both the general
 * and the WPF lists, and attaches the special save and clone handlers. The AttributeTable getter
 * builds a fresh WPF designer attribute table on each read: a feature initializer, a context menu
 * provider, toolbox item types, value editors, collection editor captions and browsable or
 * serialization visibility flags. Property names are plain strings in the constructor, but the
 * getter uses nameof.
 */
using System;
using System.ComponentModel;
using JetBrains.Annotations;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.ComponentModel.Referencing;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.LiveBinding;
using BriviNex.BaseLib.Presentation.Resources;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{

////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Metadata for LiveBinding.
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////

internal class Metadata: IProvideAttributeTable
{

    /// <summary>
    /// All registrations happen here, so they take effect when the designer creates this provider
    /// and before it reads AttributeTable.
    /// </summary>
    public Metadata()
    {
        {
            // When this is false, nothing below is registered, and the AttributeTable getter also
            // adds no attributes.
            if (!MetadataManager.CanAddAttributeToAttributeTable())
                return;
        }

        // Special handling of some properties
        PresentationAdjustment.AddProperty(typeof(PointBinder), new PropertyAdjustment("Connectivity",
            PropertyBehaviors.RunAsValueInDesignTime | PropertyBehaviors.EditAsValueInWinForms
            | PropertyBehaviors.EditAsReferenceInWpf | PropertyBehaviors.SaveAsReference
            | PropertyBehaviors.AddStandardValuesEditor
            | PropertyBehaviors.Cloneable | PropertyBehaviors.CloneableFromOriginal | PropertyBehaviors.ResetIfInClones));
        // Only tracked here. The value is written after save by BinderBaseSpecialAdjustment, which
        // is registered further down.
        PresentationAdjustment.AddProperty(typeof(PointBinder), new PropertyAdjustment("DefaultBindingGroup", PropertyBehaviors.Tracked));
        // Binding groups are saved and cloned by name rather than as values.
        PresentationAdjustment.AddProperty(typeof(PointBinder), new PropertyAdjustment("BindingGroups",
            PropertyBehaviors.SaveName | PropertyBehaviors.Tracked | PropertyBehaviors.CloneName));
        // Uses the same flags as Connectivity except SaveAsReference. On save,
        // AbstractBinderSpecialAdjustment detaches the extender beforehand, then restores it and
        // stores the extender's name in the model afterwards.
        PresentationAdjustment.AddProperty(typeof(AbstractBinder), new PropertyAdjustment("BindingExtender",
            PropertyBehaviors.RunAsValueInDesignTime | PropertyBehaviors.EditAsValueInWinForms
            | PropertyBehaviors.EditAsReferenceInWpf | PropertyBehaviors.AddStandardValuesEditor
            | PropertyBehaviors.Cloneable | PropertyBehaviors.CloneableFromOriginal | PropertyBehaviors.ResetIfInClones));
        // The extender's online and offline event sources are only tracked, as are the value
        // target and event sources set on the next few lines.
        PresentationAdjustment.AddProperty(typeof(BindingExtender), new PropertyAdjustment("OnlineEventSource", PropertyBehaviors.Tracked));
        PresentationAdjustment.AddProperty(typeof(BindingExtender), new PropertyAdjustment("OfflineEventSource", PropertyBehaviors.Tracked));
        // Converter and BindingGroup use reference behaviours; their types get named reference
        // classes further down.
        PresentationAdjustment.AddProperty(typeof(AbstractBinding), new PropertyAdjustment("Converter", PropertyBehaviors.ReferenceBehaviors));
        PresentationAdjustment.AddProperty(typeof(BindingBase), new PropertyAdjustment("BindingGroup", PropertyBehaviors.ReferenceBehaviors));
        PresentationAdjustment.AddProperty(typeof(AbstractBinding), new PropertyAdjustment("ValueTarget", PropertyBehaviors.Tracked));
        PresentationAdjustment.AddProperty(typeof(PointBinding), new PropertyAdjustment("ReadEventSource", PropertyBehaviors.Tracked));
        PresentationAdjustment.AddProperty(typeof(PointBinding), new PropertyAdjustment("WriteEventSource", PropertyBehaviors.Tracked));
        // SourceComponent may be held through a proxy. TargetComponent below gets the same support
        // through ProxyIsSupported.
        PresentationAdjustment.AddProperty(typeof(EventSource), new PropertyAdjustment("SourceComponent", PropertyBehaviors.ReferenceWithProxyBehaviors));
        PresentationAdjustment.AddProperty(typeof(EventSource), new PropertyAdjustment("ExtenderEventProvider", PropertyBehaviors.ReferenceBehaviors));
        // Unlike Connectivity and BindingExtender, this omits CloneableFromOriginal. It adds
        // SetToTargetElementBeforeEdit and ResetBeforeSave, and the attribute table hides the
        // property from the grid and from designer serialization.
        PresentationAdjustment.AddProperty(typeof(ValueTarget), new PropertyAdjustment("TargetComponent",
            PropertyBehaviors.RunAsValueInDesignTime | PropertyBehaviors.ProxyIsSupported
            | PropertyBehaviors.EditAsValueInWinForms | PropertyBehaviors.EditAsReferenceInWpf
            | PropertyBehaviors.SaveAsReference | PropertyBehaviors.AddStandardValuesEditor
            | PropertyBehaviors.Cloneable | PropertyBehaviors.SetToTargetElementBeforeEdit | PropertyBehaviors.ResetBeforeSave
            | PropertyBehaviors.ResetIfInClones));
        PresentationAdjustment.AddProperty(typeof(ValueTarget), new PropertyAdjustment("ExtenderProvider", PropertyBehaviors.ReferenceBehaviors));
        PresentationAdjustment.AddProperty(typeof(PointBindingGroup), new PropertyAdjustment("ReadEventSource", PropertyBehaviors.Tracked));
        PresentationAdjustment.AddProperty(typeof(PointBindingGroup), new PropertyAdjustment("WriteEventSource", PropertyBehaviors.Tracked));
        // The child connectivities of a composite are cloned as an enumerable, with add and
        // remove.
        PresentationAdjustment.AddProperty(typeof(Connectivity.CompositeConnectivity), new PropertyAdjustment("Connectivities", PropertyBehaviors.CloneableEnumerableAddRemove));

        // References
        PresentationAdjustment.AddReferenceType(typeof(IExtenderEventProvider), typeof(ExtenderEventProviderNamedReference), false);
        // The last argument is true here and on the next three lines, but false for
        // IExtenderEventProvider.
        PresentationAdjustment.AddReferenceType(typeof(AbstractBindingGroup), typeof(BindingGroupNamedReference), true);
        PresentationAdjustment.AddReferenceType(typeof(Data.IDataConverter), typeof(DataConverterNamedReference), true);
        PresentationAdjustment.AddReferenceType(typeof(Connectivity.IConnectivity), typeof(ConnectivityNamedReference), true);
        // A binding extender is referenced through ReferenceSite, not through a named reference
        // class.
        PresentationAdjustment.AddReferenceType(typeof(BindingExtender), typeof(ReferenceSite), true);

        // WPF
        WpfComponentReferenceTypes.AddReferenceType(typeof(IExtenderEventProvider), typeof(ExtenderEventProviderNamedReference), false);
        // This WPF list repeats the five registrations above with identical arguments, so a change
        // to one list needs the same change in the other.
        WpfComponentReferenceTypes.AddReferenceType(typeof(AbstractBindingGroup), typeof(BindingGroupNamedReference), true);
        WpfComponentReferenceTypes.AddReferenceType(typeof(Data.IDataConverter), typeof(DataConverterNamedReference), true);
        WpfComponentReferenceTypes.AddReferenceType(typeof(Connectivity.IConnectivity), typeof(ConnectivityNamedReference), true);
        WpfComponentReferenceTypes.AddReferenceType(typeof(BindingExtender), typeof(ReferenceSite), true);

        // Special adjustments
        PresentationAdjustment.AddSpecialAdjustment(typeof(AbstractBinder), new AbstractBinderSpecialAdjustment());
        // Each handler is keyed by the type it serves. The AbstractBinder handler above is built
        // with the public constructor and so holds no extender; its BeforeSave creates a new
        // instance that carries the detached extender.
        PresentationAdjustment.AddSpecialAdjustment(typeof(BinderBase), new BinderBaseSpecialAdjustment());
        // Before cloning, this handler unregisters any of the extender's binding providers that
        // are already among the clones. Before save, it turns a SetExtendedProperty holding a
        // BindingBag into a SetBindingBag, which the WithBindings handler then processes.
        PresentationAdjustment.AddSpecialAdjustment(typeof(BindingExtender), new BindingExtenderSpecialAdjustment());

        // Withers
        PresentationAdjustment.AddSpecialAdjustment(typeof(SetBindingBag), new WithBindingsSpecialAdjustment("Value"));
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets an attribute table.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////////////////////

    [CanBeNull]
    public AttributeTable AttributeTable
    {
        // A new builder and table are created on every read; nothing is cached.
        get
        {
            // The builder exists before the check, so an empty table, not null, comes back when
            // attributes may not be added.
            AttributeTableBuilder builder = new AttributeTableBuilder();

            if (MetadataManager.CanAddAttributeToAttributeTable())
            {
                // Any exception from the additions below is swallowed. Attributes added before the
                // failing call stay in the returned table.
                try
                {
                    // Attaches the default initializer feature to WPFLiveBinding elements, and a
                    // binding context menu provider to every UIElement.
                    builder.AddCustomAttributes(typeof(WPFLiveBinding),
                        new FeatureAttribute(typeof(WPFLiveBindingDefaultInitializer)));

                    // ContextMenu
                    builder.AddCustomAttributes(typeof(System.Windows.UIElement),
                        new FeatureAttribute(typeof(BindingContextMenuProvider)));

                    // Toolbox
                    builder.AddCustomAttributes(typeof(ComponentBag), nameof(ComponentBag.Components),
                        new NewItemTypesAttribute(new[] { typeof(Toolbox.SelectComponentBagItemFromToolbox) }));
                    // These reference editors match the AddStandardValuesEditor flags given to
                    // Connectivity and BindingExtender in the constructor.
                    builder.AddCustomAttributes(typeof(PointBinder), nameof(PointBinder.Connectivity), PropertyValueEditor.CreateEditorAttribute(typeof(ReferenceStandardValuesEditor)));
                    builder.AddCustomAttributes(typeof(AbstractBinder), nameof(AbstractBinder.BindingExtender), PropertyValueEditor.CreateEditorAttribute(typeof(ReferenceStandardValuesEditor)));
                    // BindingGroups is edited as a named collection, and its dialog title and
                    // members label come from resources.
                    builder.AddCustomAttributes(typeof(PointBinder), nameof(PointBinder.BindingGroups), PropertyValueEditor.CreateEditorAttribute(typeof(NamedValueCollectionEditor)));
                    builder.AddCustomAttributes(typeof(PointBinder), nameof(PointBinder.BindingGroups),
                        new CollectionEditorParametersAttribute() { Title = Resource1.Metadata_BindingGroupsEditorTitleText, MembersLabel = Resource1.Metadata_BindingGroupsEditorMembersText });
                    // The extender's composed binding bag gets its own editor.
                    builder.AddCustomAttributes(typeof(BindingExtender), nameof(BindingExtender.ComposedBindingBag),
                        PropertyValueEditor.CreateEditorAttribute(typeof(ComposedBindingBagEditor)));
                    // OnlineDesign
                    builder.AddCustomAttributes(typeof(BindingExtender), nameof(BindingExtender.OnlineDesign), new BrowsableAttribute(true));
                    // OnlineDesign is made browsable explicitly and given a dedicated editor.
                    builder.AddCustomAttributes(typeof(BindingExtender), nameof(BindingExtender.OnlineDesign),
                        PropertyValueEditor.CreateEditorAttribute(typeof(OnlineDesignEditor)));
                    // The member named GetBindingBag is given the same editor used for
                    // SetBindingBag.
                    builder.AddCustomAttributes(typeof(BindingExtender), nameof(BindingExtender.GetBindingBag),
                        PropertyValueEditor.CreateEditorAttribute(typeof(SetBindingBagEditor)));
                    // Binding library
                    builder.AddCustomAttributes(typeof(BindingBag), nameof(BindingBag.Bindings),
                        new BrowsableAttribute(false));
                    // Each property marked with reference behaviours or AddStandardValuesEditor in
                    // the constructor gets a reference standard values editor here.
                    builder.AddCustomAttributes(typeof(BindingBase), nameof(BindingBase.BindingGroup), PropertyValueEditor.CreateEditorAttribute(typeof(ReferenceStandardValuesEditor)));
                    builder.AddCustomAttributes(typeof(AbstractBinding), nameof(AbstractBinding.Converter), PropertyValueEditor.CreateEditorAttribute(typeof(ReferenceStandardValuesEditor)));
                    builder.AddCustomAttributes(typeof(ValueTarget), nameof(ValueTarget.TargetComponent), PropertyValueEditor.CreateEditorAttribute(typeof(ReferenceStandardValuesEditor)));
                    // TargetComponent keeps an editor but is hidden from the grid and from
                    // designer serialization. How it is set and saved follows the behaviour flags
                    // given to it in the constructor.
                    builder.AddCustomAttributes(typeof(ValueTarget), nameof(ValueTarget.TargetComponent), new BrowsableAttribute(false));
                    builder.AddCustomAttributes(typeof(ValueTarget), nameof(ValueTarget.TargetComponent), new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden));
                    builder.AddCustomAttributes(typeof(ValueTarget), nameof(ValueTarget.ExtenderProvider), PropertyValueEditor.CreateEditorAttribute(typeof(ReferenceStandardValuesEditor)));
                    builder.AddCustomAttributes(typeof(EventSource), nameof(EventSource.SourceComponent), PropertyValueEditor.CreateEditorAttribute(typeof(ReferenceStandardValuesEditor)));
                    builder.AddCustomAttributes(typeof(EventSource), nameof(EventSource.ExtenderEventProvider), PropertyValueEditor.CreateEditorAttribute(typeof(ReferenceStandardValuesEditor)));

                    // WithBindings
                    builder.AddCustomAttributes(typeof(SetBindingBag), PropertyValueEditor.CreateEditorAttribute(typeof(SetBindingBagEditor)));
                    // SetBindingBag uses the same editor both as a whole and for its Bindings
                    // property.
                    builder.AddCustomAttributes(typeof(SetBindingBag), nameof(SetBindingBag.Bindings), PropertyValueEditor.CreateEditorAttribute(typeof(SetBindingBagEditor)));
                    // Provider and Extendee are hidden from the property grid.
                    builder.AddCustomAttributes(typeof(SetBindingBag), nameof(SetBindingBag.Provider), new BrowsableAttribute(false));
                    builder.AddCustomAttributes(typeof(SetBindingBag), nameof(SetBindingBag.Extendee), new BrowsableAttribute(false));

                    // Parameters
                    builder.AddCustomAttributes(typeof(Parameters), nameof(Parameters.StandardName), PropertyValueEditor.CreateEditorAttribute(typeof(StandardValuesEditor)));
                }
                catch
                {
                }
            }

            // Returns whatever the builder holds: the full set, a partial set after a swallowed
            // exception, or nothing.
            return builder.CreateTable();
        }
    }
}

}
