/*
 * Holds one validation failure: a property name and a message, plus, in the derived error, the
 * dictionary and entry names it belongs to. Values are set only through the constructors; the
 * setters are private.
 */
namespace NorneLin.Integrations.Framework.Http.Models.Settings
{
    public class ValidationDictionaryError : ValidationError
    {
        public string DictionaryName { get; private set; }
        public string EntryName { get; private set; }

        public ValidationDictionaryError(string dictionaryName, string entryName, string propertyName, string message)
            : base(propertyName, message)
        {
            DictionaryName = dictionaryName;
            EntryName = entryName;
        }
    }

    public class ValidationError
    {
        public string Message { get; private set; }
        public string PropertyName { get; private set; }

        public ValidationError(string propertyName, string message)
        {
            PropertyName = propertyName;
            Message = message;
        }
    }
}
