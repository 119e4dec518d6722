/*
 * Holds a Design command whose body runs no code, so calling it has no effect.
 */
namespace BriviNex.EasyOpcFormsTestApp.Design
{
    internal static class Commands
    {
        internal static void Design()
        {
            
        }
    }
}
