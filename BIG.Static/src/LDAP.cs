/*
 * Wraps LDAPClient to add, remove or look up directory users. All three methods create a new
 * client, connect with the given credentials and baseDN, run one operation, disconnect on the
 * normal path, and reduce the outcome to a bool. The add method builds the entry's cn from the
 * first name and surname joined together. The remove method takes that same joined value as its
 * uid, so the two methods must agree on the naming.
 */
using BIG.Static.Models.LDAP;
using System.Collections.Generic;

namespace BIG.Static
{
    /// <summary>
    /// Each call opens its own connection to the directory server.
    /// </summary>
    public static class LDAP
    {

        /// <summary>
        /// Returns false when the connection fails or anything throws.
        /// </summary>
        public static bool LDAPAddUser(string url, string username, string password, string baseDN, string mail, string name, string surname, string cardUID, int protocolVersion = 3)
        {
            // ret becomes false only when the connection fails or something throws. AddUser's own
            // outcome is not inspected, so true means no exception was raised.
            bool ret = true;
            try
            {
                LDAPClient ldp = new LDAPClient();
                if (ldp.Connect(url, username, password, baseDN, protocolVersion))
                {
                    // Spaces are removed so the cn has none. Example: name "A B", surname "C"
                    // gives "cn=ABC,<baseDN>".
                    name = name.Replace(" ", "");
                    surname = surname.Replace(" ", "");
                    
                    // mail fills the first three constructor arguments.
                    LDAPUserModel LDAPObj = new LDAPUserModel(mail, mail, mail, name, surname, cardUID);
                    // The DN is built from the model's Firstname and Lastname properties, not
                    // directly from the local variables.
                    LDAPObj.DN = "cn=" + LDAPObj.Firstname + LDAPObj.Lastname + "," + baseDN;
                    ldp.AddUser(LDAPObj);
                    ldp.Disconnect();
                }
                else
                    ret = false;
            }
            catch(System.Exception)
            {
                ret = false;
            }

            return ret;
        }

        public static bool LDAPRemoveUser(string url, string username, string password, string baseDN, string uid, int protocolVersion = 3)
        {
            // As in LDAPAddUser, true means the connection succeeded and nothing threw.
            // DeleteUser's outcome is not checked.
            bool ret = true;

            try
            {
                LDAPClient ldp = new LDAPClient();
                if (ldp.Connect(url, username, password, baseDN, protocolVersion))
                {
                    // uid is used as the cn value, so it must match the concatenated name
                    // LDAPAddUser built.
                    ldp.DeleteUser("cn=" + uid + "," + baseDN);
                    ldp.Disconnect();
                }
                else
                    ret = false;
            }
            catch (System.Exception)
            {
                ret = false;
            }

            return ret;
        }

        public static bool LDAPCheckUserPresence(string url, string username, string password, string baseDN, string uid, int protocolVersion = 3)
        {
            // Here true means the user was found. It is cleared when the connection fails, when
            // Search returns false, or when something throws.
            bool ret = true;
            try
            {
                LDAPClient ldp = new LDAPClient();

                if (ldp.Connect(url, username, password, baseDN, protocolVersion))
                {
                    List<Dictionary<string, string>> result;
                    // Presence depends only on the bool that Search returns. The entries written
                    // to result are not examined.
                    if (!ldp.Search(baseDN, uid, out result))
                        ret = false;
                    ldp.Disconnect();
                }
                else
                    ret = false;
            }
            catch (System.Exception)
            {
                ret = false;
            }

            return ret;
        }
    }
}
