/*
 * Plain data holder with no database constructor, tying an instance GUID and a gateway kind to a
 * plant code and the address it is linked to.
 */
using BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    public class BIGPlantCode
    {
        private string instanceguid = "";
        public string InstanceGUID
        {
            get { return instanceguid; }
            set { instanceguid = value; }
        }

        private string plantCodeAddress = "";
        public string PlantCodeAddress
        {
            get { return plantCodeAddress; }
            set { plantCodeAddress = value; }
        } //l'indirizzo da associare all'address ....

        /// <summary>
        /// Stays Undefined until a caller assigns the gateway kind.
        /// </summary>
        private GatewayKind kind = GatewayKind.Undefined;
        public GatewayKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        private string plantCode = "";
        public string PlantCode
        {
            get { return plantCode; }
            set { plantCode = value; }
        }
    }
}
