namespace com.Melveto.Licencing
{
    /// <summary>
    /// Key material (software key, communication key, public key) held as bytes.
    /// </summary>
    public abstract class CKey : CByteCollection
    {
    }
}
