/*
 * 32-bit FNV-1a computed over UTF-16 chars, not bytes. An empty string returns the offset basis.
 */
namespace Obsalin.Shared
{
    public static class Fnv1aHasher
    {
        public static uint ComputeStringHash(string s)
        {
            uint hash = 2166136261;
            foreach (char c in s)
                hash = (hash ^ c) * 16777619;
            return hash;
        }
    }
}
