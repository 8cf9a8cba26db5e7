using System;

namespace CefSharp.MinimalExample.WinForms
{
    /**
     * Throw when they change the zoopla search website such that a result page
     * in a search is not formatted in a recognised way.
     */
    public class UnexpectedPageFormatException : Exception
    {
        /// <summary>
        /// Carries no message; the type alone signals an unrecognised result page layout.
        /// </summary>
        public UnexpectedPageFormatException()
        {
        }
    }
}
