using System;
using System.Collections.Generic;

namespace BriviNex.BaseLib.Collections.Specialized
{
    /// <summary>
    /// Values by name, e.g. the options of a test.
    /// </summary>
    [Serializable]
    public class StringObjectDictionary : Dictionary<string, object>
    {
    }
}
