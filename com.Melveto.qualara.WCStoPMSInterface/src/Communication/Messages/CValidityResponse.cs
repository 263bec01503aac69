using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages
{
    /// <summary>
    /// Represents the response of the received message analyser
    /// </summary>
    public class CValidityResponse
    {
        #region ATTRIBUTES

        /// <summary>
        /// The status of the response, true is the message is recognized and conform to a pre-defined format, false otherwise
        /// </summary>
        private bool zStatus;
        #endregion

        #region  CONSTRUCTORS

        /// <summary>
        /// The default constructors
        /// </summary>
        internal CValidityResponse() : this(false, String.Empty) { }


        /// <summary>
        /// A String Message describing what wrong happens
        /// </summary>
        private string zMessage = String.Empty;


        /// <summary>
        /// The STATUS STRING constructor
        /// </summary>
        /// <param name="status"></param>
        internal CValidityResponse(bool status, string message)
        {
            //Initializes the instance elememts
            zStatus   = status;
            // A null message is stored as given; only the parameterless constructor guarantees an
            // empty string.
            zMessage  = message;
        }
        #endregion

        #region PUBLIC INSTANCE ELEMENTS
        /// <summary>
        /// Gets the GET STATUS
        /// </summary>
       internal bool Status
        {
            // Validators start with a status of false and set it to true only when every check
            // they make passes.
            get { return zStatus; }
            set { zStatus = value; }
        }

       /// <summary>
       /// Gets the MESSAGE
       /// </summary>
       internal string Message
       {
           // Validators append to this text with +=, so it must not be null when a validator uses
           // it.
           get { return zMessage; }
           set { zMessage = value; }
       }
        #endregion
    }
}
