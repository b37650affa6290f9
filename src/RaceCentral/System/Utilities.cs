using UnityEngine;

namespace RaceCentral.System
{
    /// <summary>
    /// Helpers of the game's own data.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// A random name from the server config's RandomNames. Example: "Dunes,Harbour" gives
        /// either.
        /// </summary>
        public static string GenerateMapName()
        {
            string[] names = RaceCentralClient.Config.RandomNames;
            return names[Random.Range(0, names.Length)];
        }
    }
}
