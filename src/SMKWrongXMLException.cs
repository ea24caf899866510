/*
 * Exception type that carries only a message, passed to the base Exception.
 */
using System;

public class SMKWrongXMLException : Exception
{
    public SMKWrongXMLException(string s)
        : base(s)
    {
        
    }
}
