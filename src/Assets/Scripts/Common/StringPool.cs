/*
 * Caches the decimal text of coin amounts, so each amount is formatted once and the same string is
 * returned afterwards.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Common
{
    public static class StringPool
    {
        private static readonly Dictionary<int, string> CoinsAmounts = new Dictionary<int, string>();

        public static string GetCoinsAmount(int coins)
        {
            string text;
            // The cache never shrinks and holds one entry for each distinct amount ever asked for.
            if (!CoinsAmounts.TryGetValue(coins, out text))
            {
                text = coins.ToString();
                CoinsAmounts.Add(coins, text);
            }
            return text;
        }
    }
}
