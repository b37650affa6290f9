using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Bellaria.GhostSystem
{
    /// <summary>
    /// Records the player's run, frame by frame, for the ghost other players race against. The ghost
    /// string is one "time,x,y,z,heading" entry per frame joined with ";", gzip-compressed and
    /// Base64-encoded. A plain class rather than a MonoBehaviour, so the worker thread that builds
    /// the string never touches a Unity object.
    /// </summary>
    public class GhostManager
    {
        /// <summary>
        /// The ghost format version; ghosts of another version are replaced on the server.
        /// </summary>
        public static readonly string Version = "1";

        private static readonly GhostManager instance = new GhostManager();
        public static GhostManager Instance
        {
            get { return instance; }
        }

        private readonly List<string> frames = new List<string>();

        /// <summary>
        /// Drops the frames of the previous run; called when a race starts.
        /// </summary>
        public void StartRecording()
        {
            lock (frames)
            {
                frames.Clear();
            }
        }

        /// <summary>
        /// Called on the main thread each frame of the race with the car's place and heading.
        /// </summary>
        public void RecordFrame(float time, Vector3 position, float heading)
        {
            string frame = string.Join(",", new float[] { time, position.x, position.y, position.z, heading }
                .Select(x => x.ToString("0.###", CultureInfo.InvariantCulture)));
            lock (frames)
            {
                frames.Add(frame);
            }
        }

        /// <summary>
        /// Builds the ghost string of the frames recorded so far and calls back on the calling
        /// thread; with no frames the callback gets null.
        /// </summary>
        public void GetGhostDataAsStringAsync(Action<string> callback)
        {
            string text;
            lock (frames)
            {
                text = frames.Count > 0 ? string.Join(";", frames) : null;
            }
            if (text == null)
            {
                callback(null);
                return;
            }

            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    zip.Write(bytes, 0, bytes.Length);
                }
                callback(Convert.ToBase64String(output.ToArray()));
            }
        }
    }
}
