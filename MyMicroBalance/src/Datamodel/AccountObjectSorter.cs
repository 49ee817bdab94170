/*
 * Orders Account objects by Name for sorts that take a non-generic IComparer. If a comparison
 * throws (for example an argument that is not an Account), it logs through the shared exception
 * handler and treats the pair as equal.
 */
using System;
using System.Collections;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Datamodel
{
    public class AccountObjectSorter : IComparer
    {
        private ExceptionHandler exceptionHandler;

        public AccountObjectSorter()
        {
            exceptionHandler = ExceptionHandler.getInstance();
        }

        public int Compare(object x, object y)
        {
            Account a, b;
            int returnValue = 0;
            try
            {
                a = (Account)x;
                b = (Account)y;
                // String.CompareTo compares culture-sensitively, so name order follows the current
                // culture's rules.
                returnValue = a.Name.CompareTo(b.Name);

            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An exception occured while comparing items: " + ex.ToString());
            }
            return returnValue;
        }
    }
}
