/*
 * Exception for a purchase attempted while BillingController's product list is null; its
 * StackTrace gives the stack where the property is read, not where the exception was thrown.
 */
using System;
using Android.Views;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens.Exceptions
{
    public class BillingControllerNullProductsException : Exception
    {
        public BillingControllerNullProductsException() : base("BillingController _products = null on Purchase" )
        {}

        public override string StackTrace
        {
            get
            {
                return System.Environment.StackTrace;
            }
        }
    }
}
