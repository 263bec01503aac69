/*
 * Declares the contract for a function record, with a ToDelete flag and bool-returning save and
 * delete methods. It carries a Name, a plain Description, five numbered Description variants, a
 * UserLanguage string and a Category enum.
 */
namespace BIG.Database.Classes
{
    public interface IBIGFunctionDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        string Name { get; set; }

        string Description { get; set; }

        /// <summary>
        /// The five numbered Description properties are independent settable strings alongside the
        /// plain Description.
        /// </summary>
        string Description1040 { get; set; }

        string Description1031 { get; set; }

        string Description1033 { get; set; }

        string Description1034 { get; set; }

        string Description1036 { get; set; }

        /// <summary>
        /// UserLanguage is a settable string, so the type places no restriction on its format.
        /// </summary>
        string UserLanguage { get; set; }

        BIG.Static.Enum.FunctionsCategory Category { get; set; }
    }
}
