using System;
using UnityEngine;

namespace Bellaria
{
    /// <summary>
    /// A Handle of a specific type.
    /// </summary>
    /// <typeparam name="T">The type to wrap.</typeparam>
    public class BellariaHandle<T, Y>
    {
        /// <summary>
        /// Reuses the given guid, so a handle can share the Id of an earlier request it answers.
        /// </summary>
        public BellariaHandle(T response, Y callback, Guid guid)
        {
            Init(response, callback, guid);
        }

        /// <summary>
        /// Draws a fresh Guid on every call, so two handles built this way never share an Id.
        /// </summary>
        public BellariaHandle(T response, Y callback)
        {
            Init(response, callback, Guid.NewGuid());
        }

        public T Response { get; set; }

        public Y Callback { get; set; }

        public Guid Id { get; set; }

        /// <summary>
        /// Initializes the type of the handle.
        /// </summary>
        /// <param name="response">The wrapped response.</param>
        private void Init(T response, Y callback, Guid guid)
        {
            Response = response;
            Callback = callback;
            Id = guid;
        }
    }
}
