using System;

namespace CefSharp.MinimalExample.WinForms
{
    /**
     * Throw when they change the zoopla search website such that a result page
     * in a search does not contain the expected number of result pages.
     */
    public class UnexpectedPageCountException : Exception
    {
        /// <summary>
        /// Carries no message or details; only the type identifies the failure.
        /// </summary>
        public UnexpectedPageCountException()
        {
        }
    }
}
