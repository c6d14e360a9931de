using System;
using System.Collections.Generic;
using System.Linq;
using NorneLin.Integrations.Framework.API.Events;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// One parsed list envelope. Values is never null.
    /// </summary>
    public class ListResponse
    {
        public int FirstResult { get; set; }
        public int Limit { get; set; }
        public int TotalCount { get; set; }
        public IEnumerable<ResourceBasic> Values { get; set; } = Enumerable.Empty<ResourceBasic>();
    }

    /// <summary>
    /// Answer of one event-queue poll; Events is set on a 200.
    /// </summary>
    public class GetEventsReponse : BribeVexResponse
    {
        public List<BribevexEvent> Events { get; set; }
    }

    public class ApiPagingEventArgs : EventArgs
    {
        public int PageCount { get; private set; }
        public int TotalCount { get; private set; }
        public Type ResourceType { get; private set; }

        public ApiPagingEventArgs(int pageCount, int totalCount, Type resourceType)
        {
            PageCount = pageCount;
            TotalCount = totalCount;
            ResourceType = resourceType;
        }
    }

    [Serializable]
    public class ApiException : Exception
    {
        public ApiException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Holds the connection ResourceFactory uses when none is passed.
    /// </summary>
    public class ApiConnectionFactory
    {
        public static readonly ApiConnectionFactory Instance = new ApiConnectionFactory();

        public IApiConnection DefaultConnection { get; set; }
    }

    /// <summary>
    /// Encoded ids are "Bx" followed by base-20 digits over the consonants, b being 0.
    /// </summary>
    public static class IdConverter
    {
        private const string Digits = "bcdfghjklmnpqrstvwxz";

        public static string DecodeID(string encodedId)
        {
            if (encodedId == null || !encodedId.StartsWith("Bx"))
                return encodedId;
            long value = 0;
            foreach (char c in encodedId.Substring(2))
            {
                int digit = Digits.IndexOf(c);
                if (digit < 0)
                    throw new FormatException($"'{encodedId}' is not an encoded id.");
                value = value * Digits.Length + digit;
            }
            return value.ToString();
        }
    }

    /// <summary>
    /// Control characters are invalid; a multi-line value may also hold CR, LF and tab.
    /// </summary>
    public class ApiCharacterHandler : IApiCharacterHandler
    {
        public bool IsInvalidCharacter(char character, bool isMultiLine = false)
        {
            return char.IsControl(character) && !(isMultiLine && (character == '\r' || character == '\n' || character == '\t'));
        }

        public bool ContainsInvalidCharacter(string input, bool isMultiLine = false)
        {
            return input != null && input.Any(c => IsInvalidCharacter(c, isMultiLine));
        }

        public string ReplaceInvalidCharacters(string input, string replacementText, bool isMultiLine = false)
        {
            return input == null ? null : string.Concat(input.Select(c => IsInvalidCharacter(c, isMultiLine) ? replacementText : c.ToString()));
        }
    }
}
