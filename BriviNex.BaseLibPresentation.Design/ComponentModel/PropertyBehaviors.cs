using System;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// How the designer treats a property of a live-binding object when it is edited in a WinForms
    /// editor, run at design time and saved to XAML. The ...Mask values select the behaviors of one
    /// phase, for PresentationAdjustmentUtilities.AdjustObject.
    /// </summary>
    [Flags]
    public enum PropertyBehaviors
    {
        None = 0,

        /// <summary>The value's own properties are adjusted too.</summary>
        Tracked = 1 << 0,

        /// <summary>The site names of the values are saved as the names of their XAML items.</summary>
        SaveName = 1 << 1,

        /// <summary>The values of an original and its clone are paired, so that the clone's are found by name.</summary>
        CloneName = 1 << 2,

        /// <summary>A value that was cloned is replaced by its clone.</summary>
        Cloneable = 1 << 3,

        /// <summary>A clone takes the value from its original (cloned in turn).</summary>
        CloneableFromOriginal = 1 << 4,

        /// <summary>The items of the value are replaced by their clones through the owner's Remove and Add.</summary>
        CloneableEnumerableAddRemove = 1 << 5,

        /// <summary>A value that is among the originals that were cloned (or named like one) is cleared.</summary>
        ResetIfInClones = 1 << 6,

        /// <summary>The value is cleared before the object is saved.</summary>
        ResetBeforeSave = 1 << 7,

        /// <summary>An empty value is set to the element being edited.</summary>
        SetToTargetElementBeforeEdit = 1 << 8,

        /// <summary>A resolved object that the property cannot take is kept behind a named reference.</summary>
        ProxyIsSupported = 1 << 9,

        /// <summary>At design time, a named reference is resolved to the object it names.</summary>
        RunAsValueInDesignTime = 1 << 10,

        /// <summary>In WinForms editors, a named reference is resolved to the object it names.</summary>
        EditAsValueInWinForms = 1 << 11,

        /// <summary>In the WPF property window, the value is edited as a named reference.</summary>
        EditAsReferenceInWpf = 1 << 12,

        /// <summary>In XAML, the value is saved as a named reference.</summary>
        SaveAsReference = 1 << 13,

        /// <summary>The WPF property window offers the named objects of the property's type.</summary>
        AddStandardValuesEditor = 1 << 14,

        /// <summary>A property that refers to another named object.</summary>
        ReferenceBehaviors = RunAsValueInDesignTime | EditAsValueInWinForms | EditAsReferenceInWpf | SaveAsReference
            | AddStandardValuesEditor | Cloneable | ResetIfInClones,

        ReferenceWithProxyBehaviors = ReferenceBehaviors | ProxyIsSupported,

        /// <summary>The behaviors that turn an object into a named reference.</summary>
        ValueToReferenceMask = EditAsReferenceInWpf | SaveAsReference,

        /// <summary>The behaviors that turn a named reference into the object it names.</summary>
        ReferenceToValueMask = RunAsValueInDesignTime | EditAsValueInWinForms,

        /// <summary>Clears the references to removed objects (those mapped in the clones), also in the values' properties.</summary>
        ResetReference = ResetIfInClones | Tracked,

        /// <summary>Before saving to XAML: references out of objects, cleared values.</summary>
        BeforeSaveMask = SaveAsReference | ResetBeforeSave | Tracked,

        /// <summary>Before editing clones in WinForms editors: objects out of references, clones for originals.</summary>
        BeforeEditInWinFormsMask = EditAsValueInWinForms | Tracked | Cloneable | CloneableFromOriginal
            | CloneableEnumerableAddRemove | ResetIfInClones | SetToTargetElementBeforeEdit | ProxyIsSupported,

        /// <summary>Before running clones at design time: objects out of references, clones for originals.</summary>
        BeforeRunInDesignTimeMask = RunAsValueInDesignTime | Tracked | Cloneable | CloneableFromOriginal
            | CloneableEnumerableAddRemove | ResetIfInClones | SetToTargetElementBeforeEdit | ProxyIsSupported,
    }
}
