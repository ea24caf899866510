/*
 * Exception type with a message and an optional inner exception kept as the cause.
 */
using System;

public class HUDElementCreationException : Exception
{
    public HUDElementCreationException(string message) : base(message)
    {
    }

    public HUDElementCreationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
