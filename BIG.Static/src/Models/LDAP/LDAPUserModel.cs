/*
 * Holds one directory user's attributes as strings: DN, uid, password, mail, username, first and
 * last name and card number. The constructor fills all of them except DN and UserPassword. DN can
 * be set afterwards through its setter, while UID and UserPassword have no setter, so UserPassword
 * always keeps its initial value.
 */
namespace BIG.Static.Models.LDAP
{
    public class LDAPUserModel
    {       
        /// <summary>
        /// Arguments are stored as given, so a null argument replaces the empty-string default with
        /// null.
        /// </summary>
        public LDAPUserModel(string uid, string mail, string username, string firstname, string lastname, string cardnumber)
        {
            this.uid = uid;
            this.mail = mail;
            this.username = username;
            this.firstname = firstname;
            this.lastname = lastname;
            this.cardnumber = cardnumber;
        }

        /// <summary>
        /// Starts as an empty string rather than null and changes only through the setter.
        /// </summary>
        private string dn = "";
        public string DN
        {
            get
            {
                return dn;
            }
            set
            {
                dn = value;
            }
        }

        private string uid = "";
        public string UID
        {
            get
            {
                return this.uid;
            }
        }

        private string userPassword = "";
        public string UserPassword
        {
            get
            {
                return this.userPassword;
            }
        }

        private string mail = "";
        public string Mail
        {
            get
            {
                return this.mail;
            }
            set
            {
                this.mail = value;
            }
        }

        private string username = "";
        public string Username
        {
            get
            {
                return this.username;
            }
            set
            {
                this.username = value;
            }
        }

        private string firstname = "";
        public string Firstname
        {
            get
            {
                return this.firstname;
            }
            set
            {
                this.firstname = value;
            }
        }

        private string lastname = "";
        public string Lastname
        {
            get
            {
                return this.lastname;
            }
            set
            {
                this.lastname = value;
            }
        }

        /// <summary>
        /// Held as a string, so any leading zeros in a card number are kept.
        /// </summary>
        private string cardnumber = "";
        public string Cardnumber
        {
            get
            {
                return this.cardnumber;
            }
            set
            {
                this.cardnumber = value;
            }
        }

    }
}
