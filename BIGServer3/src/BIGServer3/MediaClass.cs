/*
 * Imports a media object as a COM class, so new MediaClass() creates the COM object by its Guid.
 * Save reports success as a bool and returns an error code through ErrCode.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("A3109161-BF19-4C30-A1B0-B665CE1D155C"), ComImport, ClassInterface(ClassInterfaceType.None)]
    public class MediaClass : IMedia, Media
    {
        [DispId(0xd4), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool Save(out int ErrCode);
    }
}
