// Stands in for Microsoft.Xna.Framework.GamerServices.Guide of XNA 4.0 (Xbox 360 billing and
// system overlay). There is no marketplace here: the game is always a trial (unpaid) and only a
// test's own call marks it bought; the overlay is never shown.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static bool isBoughtForTests;

        /// <summary>
        /// True (unpaid) whatever SimulateTrialMode says, unless a test has marked the game bought.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return !isBoughtForTests; }
        }

        /// <summary>
        /// Kept but never consulted: the game is a trial either way.
        /// </summary>
        public static bool SimulateTrialMode { get; set; }

        /// <summary>
        /// No system overlay exists, so it is never visible.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// There is no marketplace: nothing is shown and nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// For tests only: true makes IsTrialMode report the full game, false the trial again.
        /// </summary>
        internal static void MarkBoughtForTests(bool bought)
        {
            isBoughtForTests = bought;
        }
    }
}
