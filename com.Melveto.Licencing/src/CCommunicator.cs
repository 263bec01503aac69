/*
 * Carries licence messages between the two ends of an exchange. A request is built from a licence
 * and one operation, serialized to XML and encoded to bytes. The other end decodes and
 * deserializes it, answers with a response addressed back to the sender, and encodes that too.
 * Back at the licence, ExecuteOperations decodes both byte arrays, checks their hashes and that
 * the response answers this request, and only then runs the response's operations. The encoder and
 * factory must match those used at the other end.
 */
using System;
using System.Security.Cryptography;
using System.Xml;


namespace com.Melveto.Licencing
{
    public class CCommunicator
    {
        #region Private Fields
        private CAbstractCommunicationFactory zPFactory;
        private CEncoder zPEncoder;
        #endregion

        #region Public Constructors
        public CCommunicator(CEncoder PEncoder, CAbstractCommunicationFactory PFactory)
        {
            zPEncoder = PEncoder;
            zPFactory = PFactory;
        }
        #endregion

        #region Public Properties
        public CAbstractCommunicationFactory Factory
        {
            get { return zPFactory; }
        }
        #endregion

        #region Public Methods

        public byte[] CreateRequestBuffer(CRequest Request)
        {
            XmlDocument dom = Request.Serialize();
            return zPEncoder.Encode(dom.OuterXml);
        }
        /// <summary>
        /// Licence.Connect returns true only when it opened a new connection, and passing that
        /// value to Disconnect closes only that connection, so a caller that already holds one
        /// keeps it open.
        /// </summary>
        public CRequest CreateRequest(COperation Operation, CLicence Licence)
        {
            bool bConn = Licence.Connect();
            CRequest Request = zPFactory.CreateRequest();

            // A random value from 0 up to int.MaxValue − 1. The response copies it, and
            // CheckIntegrity requires the two to agree.
            Request.SessionCode = (new Random()).Next(int.MaxValue);
            Request.Source.SerialCode = Licence.SerialCode;
            Request.Source.UniqueCode = Licence.UniqueCode;

            Request.Operations.Add(Operation);
            // Lets the licence subclass add its own data, such as info items, while it is still
            // connected.
            Licence.DoConfigureRequest(Request);
            Licence.Disconnect(bConn);

            return Request;
        }

        public CRequest CreateRequest(byte[] bRequest)
        {
            CRequest Request = zPFactory.CreateRequest();
            string sRequestBuffer = zPEncoder.Decode(bRequest);
            Request.Deserialize(sRequestBuffer);
            return Request;
        }

        public byte[] CreateResponseBuffer(CResponse Response)
        {
            XmlDocument dom = Response.Serialize();
            return zPEncoder.Encode(dom.OuterXml);
        }
        /// <summary>
        /// Mirrors the request: the session code is copied and source and destination are swapped,
        /// so the response is addressed to the request's sender.
        /// </summary>
        public CResponse CreateResponse(CRequest Request)
        {

            CResponse Response = zPFactory.CreateResponse();
            Response.SessionCode = Request.SessionCode;
            Response.Source.SerialCode = Request.Destination.SerialCode;
            Response.Source.UniqueCode = Request.Destination.UniqueCode;
            Response.Destination.SerialCode = Request.Source.SerialCode;
            Response.Destination.UniqueCode = Request.Source.UniqueCode;
            return Response;
        }
        public CResponse CreateResponse(byte[] bResponse)
        {
            CResponse Response = zPFactory.CreateResponse();
            string sResponseBuffer = zPEncoder.Decode(bResponse);
            Response.Deserialize(sResponseBuffer);
            return Response;
        }

        /// <summary>
        /// All three conditions must hold: both recomputed hashes match the received ones, the
        /// session codes agree, and the response is addressed to the request's unique code. Both
        /// objects must come from deserialization, because a message built locally has no received
        /// hash and always fails here.
        /// </summary>
        public virtual bool CheckIntegrity(CRequest Request, CResponse Response)
        {
            if (Request.IsHashMatching() && Response.IsHashMatching())
            {
                if (Request.SessionCode.Equals(Response.SessionCode))
                {
                    if (Request.Source.UniqueCode.Equals(Response.Destination.UniqueCode))
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;

        }

        public void ExecuteOperations(byte[] bRequest, byte[] bResponse, CLicence Licence)
        {
            ExecuteOperations<COperation>(bRequest, bResponse, Licence);
        }

        public void ExecuteOperations<TFILTER>(byte[] bRequest, byte[] bResponse, CLicence Licence) where TFILTER : COperation
        {
            // Both messages are rebuilt from bytes so that each carries the hash it was received
            // with.
            CRequest Request = CreateRequest(bRequest);
            CResponse Response = CreateResponse(bResponse);
            if (CheckIntegrity(Request, Response))
            {
                // When the check fails, nothing runs and no error is raised. Otherwise the
                // filtered operations run first, then the notify operations.
                Response.ExecuteOperations<TFILTER>(Licence);
                Response.ExecuteOperations<COperationNotify>(Licence);
            }
            
        }
        #endregion
    }
}
