using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Testing
{
    /// <summary>
    /// A type's own step in the XAML round trip of the serialization tests
    /// (TestingManager.AddTestingAdjustment); it implements one of the interfaces below.
    /// </summary>
    public interface ITestingAdjustment
    {
    }

    /// <summary>
    /// A before-save step, which is also the after-read step that its BeforeSave returns.
    /// </summary>
    public interface IBeforeSaveTestingAdjustment : IAfterReadTestingAdjustment
    {
        /// <summary>
        /// Prepares the value for saving, e.g. detaches what would not be saved.
        /// </summary>
        /// <param name="valueToSave">What to save instead of the value.</param>
        /// <returns>What to do once the value is read back; null for nothing.</returns>
        [CanBeNull]
        IAfterReadTestingAdjustment BeforeSave([CanBeNull] object value, [CanBeNull] out object valueToSave);
    }

    public interface IAfterReadTestingAdjustment : ITestingAdjustment
    {
        /// <returns>The value read back, made comparable with the one saved.</returns>
        [CanBeNull]
        object AdjustAfterRead([CanBeNull] object value);
    }
}
