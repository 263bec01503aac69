using System;
using BIG.Static.Enum;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    #region 'IAssaAbloyEventEnvironmentDB'

    /// <summary>
    /// Interfaccia 
    /// </summary>    
    public interface IAssaAbloyEventEnvironmentDB : IBIGAbstractClassDB, IComparable
    {
        /// <summary>
        /// Identificativo dell'evento Assa Abloy collegato
        /// </summary>
        int IDAssaAbloyEvent
        {
            // This interface extends IBIGAbstractClassDB and IComparable, so implementers must
            // also supply CompareTo; the BACNET interfaces below extend neither.
            get;
            set;
        }

        /// <summary>
        /// Identificativo dell'Ambiente collegato
        /// </summary>
        int IDEnvironment
        {
            get;
            set;
        }

        /// <summary>
        /// Indica se deve essere creato un allarme per questo evento
        /// </summary>
        bool CreateAlarm
        {
            get;
            set;
        }

    }

    #endregion

    /// <summary>
    /// Identitfica un device BACNET Bacnet [contiene un array di {objectinstance, objecttype}] e dercrive le relative proprieta giustappunto DB per impostare i dati durante i vari ciclid della GUI
    /// </summary>
    public interface IBIGBACNETDevice
    {
        /// <summary>
        /// Informatzioni specifiche relative al device 
        /// </summary>
        BIGDeviceDB Device { get; set; }

        /// <summary>
        /// Numero di oggetti collegati
        /// </summary>
        int ObjectsCount { get; }

        /// <summary>
        /// Ritorna un Oggetto specifico
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        BIGBACNETObjectDB Object(int Index);

        /// <summary>
        /// Aggiunge un oggetto alla lista (non esegue i salvataggi relativi a meno che non sia sul device al Database SQL). 
        /// </summary>
        /// <param name="NewObject"></param>
        void AddObject(BIGBACNETObjectDB NewObject);

        /// <summary>
        /// Add a new object in DB and fill class data to inform of change caller process with DB internal ID identifier (XML storytelling) but Parent and Node Name are saved too
        /// </summary>
        /// <param name="BACNETObjectType"></param>
        /// <param name="Instance"></param>
        /// <param name="CurrentUserNameEdit"></param>
        /// <param name="ParentNodeName"></param>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        BIGBACNETObjectDB AddObject(BacnetObjectTypes BACNETObjectType, int Instance, string CurrentUserNameEdit, string ParentNodeName, string NodeName);

        /// <summary>
        /// Add a new object in DB (XML storytelling) and return it to caller
        /// </summary>
        /// <param name="CurrentUserNameEdit"></param>
        /// <returns></returns>
        BIGBACNETObjectDB AddObject(string CurrentUserNameEdit);

        /// <summary>
        /// Rimuove un oggetto dalla lista
        /// </summary>
        /// <param name="NewObject"></param>
        /// <param name="CurrentUserNameEdit"></param>
        void DeleteObject(BIGBACNETObjectDB NewObject, string CurrentUserNameEdit);

        /// <summary>
        /// Rimuove il device
        /// </summary>
        bool Delete(string CurrentUserNameEdit);

        /// <summary>
        /// Duplicate and save device and all its own child
        /// </summary>
        /// <param name="CurrentUserNameEdit"></param>
        /// <returns></returns>
        IBIGBACNETDevice Duplicate(string CurrentUserNameEdit);

    }

    /// <summary>
    /// Interfaccia DB Objeect
    /// </summary>    
    public interface IBIGBACNETObjectDB
    {
        /// <summary>
        /// Identificativo nel database SQL relativo 
        /// </summary>
        int ID
        {
            // ID, UserNameEdit, ConnectionString, ToDelete, SaveChanges and Delete repeat those of
            // IBIGBACNETProperties. With no shared base interface, a change to one set does not
            // reach the other.
            get;
            set;
        }

        /// <summary>
        /// Ritorna l'ultimo utente che ha riservato (hold read write) all'operazione di modifica 
        /// 
        /// </summary>
        string UserNameEdit
        {
            get;
            set;
        }

        /// <summary>
        /// Connection string to be used for specific operation in this class
        /// </summary>
        string ConnectionString
        {
            get;
            set;
        }


        /// <summary>
        /// Flag to set when user intent to delete record if not saved
        /// </summary>
        bool ToDelete
        {
            get;
            set;
        }

        /// <summary>
        /// Salva le modifiche effettuate all'ogetto su Database utilizzando l'utente corrente indicato
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit);

        /// <summary>
        /// Salva le modifiche effettuate all'ogetto su Database utilizzando l'utente corrente indicato con ritorno di messaggio di errore
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        /// <summary>
        /// Rimuove l'oggetto dal dataase
        /// </summary>
        /// <param name="CurrentUsernameEdit"></param>
        /// <returns></returns>
        bool Delete(string CurrentUsernameEdit);

        /// <summary>
        /// Identificativo del device a cui si riferisce l'oggetto
        /// </summary>
        int IdDevice
        {
            get;
            set;
        }

        /// <summary>
        /// Tipo di BACNET Object
        /// </summary>
        BacnetObjectTypes BacnetObjectType
        {
            get;
            set;
        }

        /// <summary>
        /// Istanza dell'oggetto supportata dal sistema/device
        /// </summary>
        int Instance
        {
            get;
            set;
        }

        /// <summary>
        /// Tempo in secondi di validita della subscription COV
        /// </summary>
        int COVLifetime
        {
            get;
            set;
        }

        /// <summary>
        /// Indica se la subscription e' attiva o meno
        /// </summary>
        bool COVSubscription
        {
            get;
            set;
        }

        /// <summary>
        /// ID in custom usage not used by BIG, default -1 
        /// </summary>
        int CustomID
        {
            get;
            set;
        }


        /// <summary>
        /// Ultima subscription avvenuta al device con successo
        /// </summary>
        DateTime LastCOVSubscription
        {
            // DateTime cannot be null, so an object that was never subscribed must be told apart
            // by its value rather than by null.
            get;
            set;
        }

        /// <summary>
        /// Identificativo nel database object nell'albero delle proprietà
        /// </summary>
        string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set deleted flag condition
        /// </summary>
        bool Deleted
        {
            get;
            set;
        }

        /// <summary>
        /// These members take and return the concrete BIGBACNETProperties class, not
        /// IBIGBACNETProperties, so implementations are tied to that class.
        /// </summary>
        int AddProperty(BIGBACNETProperties NewProperty); // ritorna indice
        int PropertyCount();
        BIGBACNETProperties GetProperty(int Index);
        /// <summary>
        /// Takes the instance rather than an index, so a caller holding only an index must fetch
        /// the instance with GetProperty first.
        /// </summary>
        void RemoveProperty(BIGBACNETProperties PropertyToDelete);
    }

    /// <summary>
    /// Interfaccia DB Properties
    /// </summary>    
    public interface IBIGBACNETProperties
    {
        /// <summary>
        /// Identificativo nel database SQL relativo 
        /// </summary>
        int ID
        {
            // BIGBACNETProperties declares only IdObject, BacnetPropertyId, Value, SaveChanges
            // with the out message, and Delete; the remaining members here are satisfied by
            // BIGAbstractClassDB.
            get;
            set;
        }

        /// <summary>
        /// Ritorna l'ultimo utente che ha riservato (hold read write) all'operazione di modifica 
        /// 
        /// </summary>
        string UserNameEdit
        {
            get;
            set;
        }

        /// <summary>
        /// Connection string to be used for specific operation in this class
        /// </summary>
        string ConnectionString
        {
            get;
            set;
        }

        /// <summary>
        /// Flag to set when user intent to delete record if not saved
        /// </summary>
        bool ToDelete
        {
            // Set by callers; SaveChanges and Delete in BIGBACNETProperties never read it.
            get;
            set;
        }

        /// <summary>
        /// Salva le modifiche effettuate all'ogetto su Database utilizzando l'utente corrente indicato
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit);

        /// <summary>
        /// Salva le modifiche effettuate all'ogetto su Database utilizzando l'utente corrente indicato con ritorno di messaggio di errore
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        /// <summary>
        /// Rimuove l'oggetto dal dataase
        /// </summary>
        /// <param name="CurrentUsernameEdit"></param>
        /// <returns></returns>
        bool Delete(string CurrentUsernameEdit);

        /// <summary>
        /// Id della tabella BACNET_OBJECTS di appartenenza
        /// </summary>
        int IdObject
        {
            // Written unchanged to ID_OBJECT on every INSERT and UPDATE.
            get;
            set;
        }

        /// <summary>
        /// Identificativo della proprieta BACNET (BACnetPropertyIDs)
        /// </summary>
        BacnetPropertyIds BacnetPropertyId
        {
            // Stored as its integer value in BACNET_PROPERTY_ID; if left unset, the default
            // BACNET_PROPERTY_ID_ALL is saved like any other value.
            get;
            set;
        }

        /// <summary>
        /// Valore della proprietà
        /// </summary>
        string Value
        {
            // Kept as text whatever the property's type; changes are detected by ordinal string
            // comparison, so "1.0" and "1" count as different.
            get;
            set;
        }

    }


}
