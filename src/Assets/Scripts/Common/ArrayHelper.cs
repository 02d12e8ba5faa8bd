/*
 * Compares byte arrays by content and folds them into hash codes.
 */
namespace Assets.Scripts.Common
{
    public static class ArrayHelper
    {
        public static bool Equals(byte[] a, byte[] b)
        {
            if (a == null || b == null)
            {
                // Two nulls are equal, and null against an array is not.
                return a == b;
            }
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Folds each byte as hash * 397 ^ b, with multiplication first, so HashCode(1, {2}) gives
        /// 399. Null multiplies once, so for any non-zero seed it hashes apart from an empty array.
        /// </summary>
        public static int HashCode(int hash, byte[] array)
        {
            if (array == null)
            {
                return hash * 397;
            }
            foreach (byte b in array)
            {
                hash = hash * 397 ^ b;
            }
            return hash;
        }
    }
}
