using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using System;
using System.Collections;

namespace MyMicroBalance.Function.MainForm
{
    /// <summary>
    /// This class implements the Comparer interface.
    /// </summary>
    public class CategoryObjectSorter : IComparer
    {
        private ExceptionHandler exceptionHandler;

        /// <summary>
        /// The constructor.
        /// </summary>
        public CategoryObjectSorter()
        {
            this.exceptionHandler = ExceptionHandler.getInstance();
        }

        /// <summary>
        /// Compares two objects to each other.
        /// </summary>
        /// <param name="x">The first object.</param>
        /// <param name="y">The second object.</param>
        /// <returns>The result of the string.compare.</returns>
        public int Compare(object x, object y)
        {
            Category categoryX;
            Category categoryY;
            int returnInt = 0;

            try {
                // Both objects must be Category. Any other type is logged and compares as equal
                // (0).
                categoryX = (Category)x;
                categoryY = (Category)y;
                // Categories are ordered by their ToString text using culture-sensitive CompareTo.
                returnInt = categoryX.ToString().CompareTo(categoryY.ToString());
            } catch (Exception e)
            {
                this.exceptionHandler.logException("An exception occured while comparing items: " + e.ToString());
            }

            return returnInt;
        }

    }
}
