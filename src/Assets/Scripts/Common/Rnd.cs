/*
 * A shared random source for the game whose seed can be fixed per tutorial.
 */
using System;
using System.Collections.Generic;
using GameModel;

namespace Assets.Scripts.Common
{
    public static class Rnd
    {
        private static readonly Dictionary<TutorialType, int> TutorialSeeds = new Dictionary<TutorialType, int>
        {
            { TutorialType.TutorialMove, 1 },
            { TutorialType.TutorialLock, 14 },
            { TutorialType.TutorialSpider, 3 },
            { TutorialType.TutorialPower, 44 }
        };

        private static Random random = new Random();

        /// <summary>
        /// None reseeds from the tick count. Any other type must be in TutorialSeeds, and its fixed
        /// seed makes that tutorial's sequence repeat on every run.
        /// </summary>
        public static void SetupTutorialSeed(TutorialType type)
        {
            random = new Random(type == TutorialType.None ? Environment.TickCount : TutorialSeeds[type]);
        }

        /// <summary>
        /// max is exclusive, as in Random.Next.
        /// </summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public static int Index(int count)
        {
            return random.Next(count);
        }
    }
}
