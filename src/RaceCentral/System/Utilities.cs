using UnityEngine;

namespace RaceCentral.System
{
    public static class Utilities
    {
        /// <summary>
        /// A random name from the server config's RandomNames, blank entries skipped. Example:
        /// "Dunes,Harbour" gives either. With no names in the config it gives "Track".
        /// </summary>
        public static string GenerateMapName()
        {
            string[] names = global::System.Array.FindAll(RaceCentralClient.Config.RandomNames, x => !string.IsNullOrEmpty(x.Trim()));
            if (names.Length == 0)
            {
                return "Track";
            }
            return names[Random.Range(0, names.Length)].Trim();
        }
    }
}
