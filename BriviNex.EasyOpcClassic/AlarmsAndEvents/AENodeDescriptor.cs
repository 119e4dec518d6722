using System;
using System.ComponentModel;
using System.Drawing.Design;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.AlarmsAndEvents
{
    /// <summary>
    /// Describes an area or a source of an OPC Alarms and Events server by its qualified name; an
    /// empty name describes none.
    /// </summary>
    [Serializable]
    [Editor("BriviNex.EasyOpc.Design.AlarmsAndEvents.AENodeDescriptorEditor, BriviNex.EasyOpcVSDesign", typeof(UITypeEditor))]
    public class AENodeDescriptor
    {
        public AENodeDescriptor([NotNull] string qualifiedName)
        {
            QualifiedName = qualifiedName;
        }

        /// <summary>
        /// A copy of the node descriptor.
        /// </summary>
        public AENodeDescriptor([NotNull] AENodeDescriptor nodeDescriptor)
            : this(nodeDescriptor.QualifiedName)
        {
        }

        /// <summary>
        /// The name of the area or source with those of the areas above it, e.g. "Plant/Tank Farm".
        /// </summary>
        [NotNull]
        public string QualifiedName { get; }

        /// <summary>
        /// Whether the descriptor describes no area or source (its name is empty).
        /// </summary>
        public bool IsNull => QualifiedName.Length == 0;

        public override string ToString()
        {
            return QualifiedName;
        }
    }
}
