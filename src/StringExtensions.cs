/*
 * Lets Split take one string separator by wrapping it in a one-element array.
 */
using System;

namespace Obsalin
{
    static class StringExtensions
    {
        public static string[] Split(this string text, string separator, StringSplitOptions options)
        {
            return text.Split(new[] { separator }, options);
        }
    }
}
