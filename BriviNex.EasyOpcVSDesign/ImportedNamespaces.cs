// Namespaces that the editors import and of which they use no type: declared here so that their
// using directives compile.
namespace BriviNex.BaseLib.Collections.ObjectModel { }
namespace BriviNex.BaseLib.ComponentModel.Internal { }
namespace BriviNex.EasyOpc.Design.Properties { }
