/*
 * Holds a template card's numeric ID and text description as a plain COM-visible data object that
 * never touches the database itself; callers fill both properties after the parameterless
 * constructor.
 */
using System.Data.SqlClient;

using BIG.Static;

namespace BIG.Database.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGTemplateCard : IBIGTemplateCard
    {
        private int id;

        public int ID
        {
            set
            {
                id = value;
            }
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Starts as an empty string, so reading Description before any set never yields null.
        /// </summary>
        private string description = "";

        public string Description
        {
            set
            {
                description = value;
            }
            get
            {
                return description;
            }
        }


        public BIGTemplateCard()
        { 
        }
    }
}
