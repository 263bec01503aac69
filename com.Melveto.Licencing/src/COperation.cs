/*
 * Base for an action carried inside a request or response and run against a licence. Each
 * operation has a code and adds that code to the message hash. It writes the code to XML with its
 * own full type name, which the receiver uses to recreate the same subclass before calling
 * DoDeserialize. Subclasses add their fields to all three steps and implement Execute.
 */
using System.Text;
using System.Xml;


namespace com.Melveto.Licencing
{
    public abstract class COperation
    {

        #region Private Fields
        private string zsCode = "";
        #endregion

        public COperation()
        {
        }

        public COperation(string sCode)
        {
            zsCode = sCode;
        }

        #region Public Methods

        public string Code
        {
            get { return zsCode; }
            set { zsCode = value; }
        }


        public abstract string Content { get; }


        /// <summary>
        /// Only the code. Subclasses append their own fields after calling this, so a change to
        /// those fields also changes the message hash.
        /// </summary>
        protected internal virtual string CreateHashSource()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(zsCode);
            return sb.ToString();
        }

        protected internal virtual void DoSerialize(XmlElement elemOperation)
        {
            //Class
            elemOperation.SetAttribute("TypeFullName", this.GetType().FullName);
            //Attributes
            elemOperation.SetAttribute("Code", zsCode);
        }

        protected internal virtual void DoDeserialize(XmlElement elemOperation)
        {
            //Attributes
            zsCode = elemOperation.GetAttribute("Code");

        }

        /// <summary>
        /// Called from CBaseRequestResponse.ExecuteOperations for each operation that passes its
        /// type filter.
        /// </summary>
        protected internal abstract void Execute(CLicence Licence);
        #endregion
    }

}
