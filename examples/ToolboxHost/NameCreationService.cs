using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;

namespace ToolboxHost
{
    /// <summary>
    /// Names the components dropped on the form as a designer does: the type's name in camel case
    /// (its leading capitals lowered, but for the one that starts the next word: DAConnectivity
    /// gives daConnectivity) with the first number that the container does not use yet.
    /// </summary>
    public class NameCreationService : INameCreationService
    {
        public string CreateName(IContainer container, Type dataType)
        {
            string name = dataType.Name;
            int capitals = name.TakeWhile(char.IsUpper).Count();
            if (capitals > 1 && capitals < name.Length)
                capitals--;
            string baseName = name.Substring(0, capitals).ToLowerInvariant() + name.Substring(capitals);
            int number = 1;
            while (container?.Components[baseName + number] != null)
                number++;
            return baseName + number;
        }

        public bool IsValidName(string name) => !string.IsNullOrEmpty(name) && name.All(c => char.IsLetterOrDigit(c) || c == '_');

        public void ValidateName(string name)
        {
            if (!IsValidName(name))
                throw new ArgumentException($"\"{name}\" is not a valid name.");
        }
    }
}
