using System;

namespace CefSharp.MinimalExample.WinForms
{
    /**
     * Throw when they change the zoopla search website such that there are now
     * price qualifiers in use that are not recognised.
     */
    public class UnexpectedPriceQualifierException : Exception
    {
        /// <summary>
        /// The offending text is put in the message so the unrecognised qualifier shows in logs.
        /// </summary>
        public UnexpectedPriceQualifierException(string priceValue) : base(HumanReadable(priceValue))
        {
        }

        private static string HumanReadable(string priceValue)
        {
            // For "POA" the message reads: Unexpected price qualifier 'POA'.
            return "Unexpected price qualifier '" + priceValue + "'";
        }
    }
}
