namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType((short)4160), Guid("B893E29A-CB0C-4B15-9C4B-3009381ECDA8")]
    public interface Method
    {
        string Name { get; }
        bool ReadedFromDB { get; }
        object Value { get; }
    }

    [ComImport, TypeLibType((short)4160), Guid("DFC35519-A820-47F2-A473-79DE0D1B0C90")]
    public interface State
    {
        string Name { get; }
        string Value { get; }
    }

    [ComImport, TypeLibType((short)4160), Guid("817BE99C-CD12-49DF-825A-EBE1DAA33CC2")]
    public interface WelbeRiaClient
    {
        string BindIP { get; }
        string GUID { get; }
        string LoginTimestamp { get; }
        string MachineName { get; }
        string UserName { get; }
    }
}
