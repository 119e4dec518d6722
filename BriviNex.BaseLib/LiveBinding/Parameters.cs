using JetBrains.Annotations;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// Parameters named by one of a standard set of names, which the designer offers.
    /// </summary>
    public class Parameters
    {
        [CanBeNull]
        public string StandardName { get; set; }
    }
}
