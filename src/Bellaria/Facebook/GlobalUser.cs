using UnityEngine;

namespace Bellaria.Facebook
{
    /// <summary>
    /// The base social profile. An empty FBId means no Facebook account is linked.
    /// </summary>
    public class GlobalUser
    {
        /// <summary>
        /// Receives a profile picture once it has been fetched.
        /// </summary>
        public delegate void PictureFetchEventHandler(Sprite picture);

        public string FBId;
    }
}
