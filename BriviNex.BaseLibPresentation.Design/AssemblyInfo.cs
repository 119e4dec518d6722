using Microsoft.Windows.Design.Metadata;

// The designer (Visual Studio 2012 and later) reads the attribute tables of the classes named here
// only: the root table, which merges those of the component model and of live binding, and the
// table of the serialization tests.
[assembly: ProvideMetadata(typeof(BriviNex.BaseLib.Presentation.Design.Metadata))]
[assembly: ProvideMetadata(typeof(BriviNex.BaseLib.Presentation.Design.Testing.Metadata))]
