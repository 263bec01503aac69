/*
 * Delegate type whose handlers receive the LastReadedCard value as UInt64.
 */
using System;

namespace Melveto.WCS.Package
{
    internal delegate void CardInsertedDelegate(UInt64 LastReadedCard);
}
