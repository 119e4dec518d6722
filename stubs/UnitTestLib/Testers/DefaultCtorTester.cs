// Stand-in for a tester of BriviNex's test library (BriviNex.UnitTestLib, not in the repository):
// only its name, which [Tester(typeof(DefaultCtorTester))] gives a class.
namespace BriviNex.UnitTestLib.Testers
{
    /// <summary>
    /// The tester that creates an instance of a class through its parameterless constructor.
    /// </summary>
    public class DefaultCtorTester
    {
    }
}
