namespace BriviNex.EasyOpc.DataAccess.Reactive
{
    /// <summary>
    /// An observable of the changes of OPC DA items. Only its type is used so far (the object
    /// testbed takes the types of its assembly).
    /// </summary>
    public class DAItemChangedObservable
    {
    }
}
