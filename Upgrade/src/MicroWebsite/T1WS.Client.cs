/*
 * Each public method wraps its arguments in a request message contract and sends it through
 * ClientBase's Channel. It then returns the single result member of the response. Because
 * IsWrapped is true, each request body is one element named by WrapperName, with a child for each
 * MessageBodyMember. Order sets the sequence of those children. Element names default to the field
 * names, so renaming a field changes what goes on the wire.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace Upgrade.MicroWebsite {
    // The client of the T1WSSoap contract (T1WS.Contracts.cs): SOAP 1.1, namespace http://tempuri.org/,
    // each operation's result is the XML inside its <OpResult> element.
    public partial class T1WSSoapClient : ClientBase<T1WSSoap> {
        
        /// <summary>
        /// There is no configuration-file constructor here, so callers must supply both the binding
        /// and the address.
        /// </summary>
        public T1WSSoapClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// The response field is an XmlElement and is returned as its base type, XmlNode. Callers
        /// read the reply document from it.
        /// </summary>
        public XmlNode GetBetaSoftware(int type) {
            return base.Channel.GetBetaSoftware(new GetBetaSoftwareRequest { type = type }).GetBetaSoftwareResult;
        }
        
        public XmlNode GetLatestSoftware(int type) {
            return base.Channel.GetLatestSoftware(new GetLatestSoftwareRequest { type = type }).GetLatestSoftwareResult;
        }
        
        /// <summary>
        /// The request class has no members, so the body carries only the empty wrapper element.
        /// </summary>
        public XmlNode GetLatestTigerFirmware() {
            return base.Channel.GetLatestTigerFirmware(new GetLatestTigerFirmwareRequest()).GetLatestTigerFirmwareResult;
        }
        
        public XmlNode GetLatestTigerPC() {
            return base.Channel.GetLatestTigerPC(new GetLatestTigerPCRequest()).GetLatestTigerPCResult;
        }
        
        /// <summary>
        /// All four values travel as plain body elements in this order: user, password, serial,
        /// licenceData.
        /// </summary>
        public XmlNode CreateLicence(string user, string password, string serial, XmlElement licenceData) {
            return base.Channel.CreateLicence(new CreateLicenceRequest { user = user, password = password, serial = serial, licenceData = licenceData }).CreateLicenceResult;
        }
        
        /// <summary>
        /// These parameter names differ from CreateLicence's (username and serialNo rather than
        /// user and serial). The request fields carry the same differing names, and those names
        /// become the element names.
        /// </summary>
        public XmlNode GetLicence(string username, string password, string serialNo) {
            return base.Channel.GetLicence(new GetLicenceRequest { username = username, password = password, serialNo = serialNo }).GetLicenceResult;
        }
    }
    
    [MessageContract(WrapperName="HelloWorld", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class HelloWorldRequest {
    }
    
    [MessageContract(WrapperName="HelloWorldResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class HelloWorldResponse {
        /// <summary>
        /// A string, unlike the XmlElement results of the other operations.
        /// </summary>
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string HelloWorldResult;
    }
    
    [MessageContract(WrapperName="GetBetaSoftware", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetBetaSoftwareRequest {
        /// <summary>
        /// The software type travels as a number, which is the only child of the GetBetaSoftware
        /// element.
        /// </summary>
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int type;
    }
    
    [MessageContract(WrapperName="GetBetaSoftwareResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetBetaSoftwareResponse {
        /// <summary>
        /// Holds the XML found inside the result element.
        /// </summary>
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public XmlElement GetBetaSoftwareResult;
    }
    
    [MessageContract(WrapperName="GetLatestSoftware", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetLatestSoftwareRequest {
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int type;
    }
    
    [MessageContract(WrapperName="GetLatestSoftwareResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetLatestSoftwareResponse {
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public XmlElement GetLatestSoftwareResult;
    }
    
    [MessageContract(WrapperName="GetLatestTigerFirmware", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetLatestTigerFirmwareRequest {
    }
    
    [MessageContract(WrapperName="GetLatestTigerFirmwareResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetLatestTigerFirmwareResponse {
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public XmlElement GetLatestTigerFirmwareResult;
    }
    
    [MessageContract(WrapperName="GetLatestTigerPC", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetLatestTigerPCRequest {
    }
    
    [MessageContract(WrapperName="GetLatestTigerPCResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetLatestTigerPCResponse {
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public XmlElement GetLatestTigerPCResult;
    }
    
    [MessageContract(WrapperName="CreateLicence", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CreateLicenceRequest {
        /// <summary>
        /// Order 0 to 3 fixes the element sequence. Swapping the numbers reorders the body even if
        /// the field declarations stay put.
        /// </summary>
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string user;
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string password;
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public string serial;
        /// <summary>
        /// Carried as an arbitrary XML element, so the caller builds its content.
        /// </summary>
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=3)]
        public XmlElement licenceData;
    }
    
    [MessageContract(WrapperName="CreateLicenceResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CreateLicenceResponse {
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public XmlElement CreateLicenceResult;
    }
    
    [MessageContract(WrapperName="GetLicence", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetLicenceRequest {
        /// <summary>
        /// Order 0 to 2 gives the sequence username, password, serialNo.
        /// </summary>
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string username;
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public string password;
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public string serialNo;
    }
    
    [MessageContract(WrapperName="GetLicenceResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetLicenceResponse {
        /// <summary>
        /// Returned to the caller unchanged as an XmlNode.
        /// </summary>
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public XmlElement GetLicenceResult;
    }
}
