// Namespaces that the project page imports and of which it uses no type: declared here so that its
// using directives compile.
namespace BriviNex.BaseLib.Data { }
namespace BriviNex.BaseLib.Internal { }
namespace BriviNex.BaseLib.ObjectModel { }
namespace BriviNex.BaseLib.Forms.Design { }
namespace BriviNex.BaseLib.Forms.Drawing.BackColorManagement { }
namespace BriviNex.BaseLib.Forms.Drawing.ForeColorManagement { }
namespace BriviNex.Telemetry { }
