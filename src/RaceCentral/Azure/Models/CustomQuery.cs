namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Generic query class for post requests. The construction allows
    /// primitive types as well as lists of primitive types.
    /// </summary>
    /// <typeparam name="T">Any suported generic type of parameter 1.</typeparam>
    public class CustomQuery<T>
    {
        /// <summary>
        /// Initialises the <see cref="CustomQuery{T}"/> with the respective
        /// type information.
        /// </summary>
        /// <param name="firstItem">Item to add to the query.</param>
        public CustomQuery(T firstItem)
        {
            // The constructor is the only public way to set the item, since the setter is
            // internal.
            FirstItem = firstItem;
        }

        /// <summary>
        /// Parameter 1, that was added to the query.
        /// </summary>
        public T FirstItem { get; internal set; }
    }

    /// <summary>
    /// Generic query class for post requests. The construction allows
    /// primitive types as well as lists of primitive types.
    /// </summary>
    /// <typeparam name="T">Any suported generic type of parameter 1.</typeparam>
    /// <typeparam name="Y">Any suported generic type of parameter 2.</typeparam>
    public class CustomQuery<T, Y>
    {
        /// <summary>
        /// Initialises the <see cref="CustomQuery{T, Y}"/> with the respective
        /// type information.
        /// </summary>
        /// <param name="firstItem">Item type 1 to add to the query.</param>
        /// <param name="secondItem">Item type 2 to add to the query.</param>
        public CustomQuery(T firstItem, Y secondItem)
        {
            // Both values are stored exactly as passed, with no null check, so a default value of
            // either type still reaches the query.
            FirstItem = firstItem;
            SecondItem = secondItem;
        }

        /// <summary>
        /// Parameter 1 that was added to the query.
        /// </summary>
        public T FirstItem { get; internal set; }

        /// <summary>
        /// Parameter 2, that was added to the query.
        /// </summary>
        public Y SecondItem { get; internal set; }
    }

    /// <summary>
    /// Generic query class for post requests. The construction allows
    /// primitive types as well as lists of primitive types.
    /// </summary>
    /// <typeparam name="T">Any suported generic type of parameter 1.</typeparam>
    /// <typeparam name="Y">Any suported generic type of parameter 2.</typeparam>
    /// <typeparam name="Z">Any suported generic type of parameter 3.</typeparam>
    public class CustomQuery<T, Y, Z>
    {
        /// <summary>
        /// Initialises the <see cref="CustomQuery{T, Y, Z}"/> with the respective
        /// type information.
        /// </summary>
        /// <param name="firstItem">Item type 1 to add to the query.</param>
        /// <param name="secondItem">Item type 2 to add to the query.</param>
        /// <param name="thirdItem">Item type 3 to add to the query.</param>
        public CustomQuery(T firstItem, Y secondItem, Z thirdItem)
        {
            // Items keep their constructor order, first to third, because the type parameters bind
            // by position rather than by name.
            FirstItem = firstItem;
            SecondItem = secondItem;
            ThirdItem = thirdItem;
        }

        /// <summary>
        /// Parameter 1 that was added to the query.
        /// </summary>
        public T FirstItem { get; internal set; }

        /// <summary>
        /// Parameter 2, that was added to the query.
        /// </summary>
        public Y SecondItem { get; internal set; }

        /// <summary>
        /// Parameter 3, that was added to the query.
        /// </summary>
        public Z ThirdItem { get; internal set; }
    }
}
