/*
 * Event data carrying one ErrorTypes value in a public, writable field.
 */
using System;

namespace Melveto.TalteTiaPlus
{
    public class ErrorEventArgs : EventArgs
    {
        public ErrorTypes ErrorCode;
    }
}
