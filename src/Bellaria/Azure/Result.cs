using System;

namespace Bellaria.Azure
{
    /// <summary>
    /// The answer to one backend call: either the data or the error that stopped it.
    /// </summary>
    /// <typeparam name="T">The type of the data.</typeparam>
    public class Result<T>
    {
        public Result(T data)
        {
            Data = data;
            Success = true;
        }

        public Result(Exception error)
        {
            Error = error;
            Success = false;
        }

        public bool Success { get; private set; }

        public T Data { get; private set; }

        public Exception Error { get; private set; }
    }
}
