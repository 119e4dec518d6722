using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Utilities.Internal
{
    public static class ObjectUtilities
    {
        /// <summary>
        /// A deep copy of a [Serializable] object, e.g. a point or its parameters, so that changes
        /// of the one leave the other alone.
        /// </summary>
        /// <returns>The copy; null for null.</returns>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The object, or an
        /// object that it refers to, is not serializable.</exception>
        [CanBeNull]
        public static object Clone([CanBeNull] object value)
        {
            if (value == null)
                return null;
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }
    }
}
