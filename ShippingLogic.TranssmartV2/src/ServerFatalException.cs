/*
 * Exception type that carries a message, and optionally a causing exception, which are handed
 * unchanged to the base Exception.
 */
using System;

namespace ShippingLogic.TranssmartV2
{
    public class ServerFatalException : Exception
    {
        public ServerFatalException(string message) : base(message)
        {
        }

        public ServerFatalException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
