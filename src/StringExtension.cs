/*
 * Replaces only the first occurrence of oldValue, or returns input unchanged if absent; buildMap
 * removes markers one at a time with it.
 */
using System;

namespace CitrusFunctionality
{
    public static class StringExtension
    {
        public static string ReplaceFirst(this string input, string oldValue, string newValue)
        {
            int location = input.IndexOf(oldValue);
            if (location < 0) { return input; }
            return input.Substring(0, location) + newValue + input.Substring(location + oldValue.Length);
        }
    }

}
