using System.Collections.Generic;
using UnityEngine;

namespace RaceCentral.Trackeditor
{
    /// <summary>
    /// Bar sprites by block name and variant (0 asphalt, 1 gravel). The art is not shipped, so each
    /// sprite is a blank one named "block_variant", made once and then reused.
    /// </summary>
    public static class TrackBlockSpriteHandler
    {
        private static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static Sprite getSprite(string blockName, int variant)
        {
            string key = blockName + "_" + variant;
            Sprite sprite;
            if (!sprites.TryGetValue(key, out sprite))
            {
                sprite = new Sprite();
                sprite.name = key;
                sprites[key] = sprite;
            }
            return sprite;
        }
    }
}
