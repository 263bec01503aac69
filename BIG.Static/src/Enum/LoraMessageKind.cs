/*
 * Message kinds start at 1, so the default 0 is neither.
 */
using System;

namespace BIG.Static.Enum
{
    public enum LoraMessageKind
    {
        UpLinkData = 1,
        LinkStatus = 2
    }
}
