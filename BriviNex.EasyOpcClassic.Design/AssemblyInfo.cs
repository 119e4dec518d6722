using Microsoft.Windows.Design.Metadata;

// The designer (Visual Studio 2012 and later) reads the attribute table of the class named here.
[assembly: ProvideMetadata(typeof(BriviNex.EasyOpc.Design.Metadata))]
