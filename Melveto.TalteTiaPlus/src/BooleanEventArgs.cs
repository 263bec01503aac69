/*
 * Event data carrying a single bool result in a public, writable field.
 */
using System;

namespace Melveto.TalteTiaPlus
{
    public class BooleanEventArgs : EventArgs
    {
        public bool Result;
    }
}
