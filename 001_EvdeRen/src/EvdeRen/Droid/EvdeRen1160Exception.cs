/*
 * Exception carrying a message and an inner exception, adding no members.
 */
using System;

namespace EvdeRen.Droid
{
    public class EvdeRen1160Exception : Exception
    {
        public EvdeRen1160Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
