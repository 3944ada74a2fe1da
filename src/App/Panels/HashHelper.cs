using NiceViews;
using System.Windows.Forms;

namespace App.Panels
{
    internal static class HashHelper
    {

        /// <summary>
        /// 32-bit FNV-1a hash.
        /// </summary>
        /// <param name="text">Text to hash</param>
        /// <returns>The hash value, or 0 when the text is null</returns>
        internal static uint ComputeFnv1aHash(string text)
        {

            uint hash = 0;
            if (text != null)
            {

                // FNV-1a works per UTF-16 char, not per byte: XOR the char, then multiply by the
                // prime. In the default unchecked context the product wraps modulo 2^32. Null
                // gives 0, while empty text gives the offset basis 2166136261.
                hash = 2166136261;
                foreach (char ch in text)
                    hash = (ch ^ hash) * 16777619;
            }
            return hash;
        }

    }

}
