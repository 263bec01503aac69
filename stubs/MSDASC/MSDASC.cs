// stand-in for the MSDASC interop assembly (OLE DB Data Link dialog): only the members 037 calls.
// There is no dialog to show here, so every prompt answers as if the user had cancelled it:
// PromptNew returns null and PromptEdit returns false.
namespace MSDASC
{
    public interface IDataSourceLocator
    {
        object PromptNew();
        bool PromptEdit(ref object ppADOConnection);
    }

    public interface DataLinks : IDataSourceLocator
    {
    }

    public class DataLinksClass : DataLinks
    {
        public virtual object PromptNew()
        {
            return null;
        }

        public virtual bool PromptEdit(ref object ppADOConnection)
        {
            return false;
        }
    }
}
