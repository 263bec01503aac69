namespace BIG.Static
{
    /// <summary>
    /// Interfaces implemented by AccessControl.BIGTransponder and AccessControl.BIGTransponderMAC.
    /// No caller reaches the classes through them, so they declare no members.
    /// </summary>
    public interface IBIGTransponder
    {
    }

    public interface IBIGTransponderMAC
    {
    }
}
