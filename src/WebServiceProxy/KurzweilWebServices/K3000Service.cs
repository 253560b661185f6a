// The SOAP client of the K3000 web service, as wsdl.exe would generate it from its WSDL:
// SOAP 1.1 document/literal, parameter style Bare. The SOAPAction is <namespace>/<MethodName>,
// the request element is named after the request type and the response element after the response type.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace KurzweilWebServices
{
    /// <summary>
    /// Every call goes through Invoke on the SoapHttpClientProtocol base, which serializes the
    /// request, posts it over HTTP to Url and deserializes the reply. This class declares no
    /// constructor and no fields, so Url, Timeout and any credentials are whatever the caller sets
    /// on the base class before calling.
    /// </summary>
    [WebServiceBinding(Name = "K3000ServiceSoap", Namespace = K3000Service.ServiceNamespace)]
    public class K3000Service : SoapHttpClientProtocol
    {
        /// <summary>
        /// Declared const because attribute arguments must be compile-time constants. It prefixes
        /// each SOAPAction and qualifies each request and response element, so changing it changes
        /// every operation on the wire at once.
        /// </summary>
        public const string ServiceNamespace = "http://kws.example/ws/k3000";

        /// <summary>
        /// Bare style makes the single argument the whole SOAP body, and the element name comes
        /// from the parameter name. That is why each parameter is named exactly like its type:
        /// renaming it renames the element the server receives. Invoke finds this method's metadata
        /// by the string passed to it, so that string must stay equal to the C# method name. Invoke
        /// returns an object array with the return value at index 0 followed by any out or ref
        /// values; there are none here, hence the [0].
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindClasses", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindClassesResponse", Namespace = ServiceNamespace)]
        public FindClassesResponse FindClasses([XmlElement(Namespace = ServiceNamespace)] FindClassesRequest FindClassesRequest)
        {
            return (FindClassesResponse)Invoke("FindClasses", new object[] { FindClassesRequest })[0];
        }

        /// <summary>
        /// Like every method here, the call is synchronous: it blocks the calling thread until the
        /// reply is read or the Timeout inherited from the base class runs out. The class offers no
        /// asynchronous variants.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindAssignments", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindAssignmentsResponse", Namespace = ServiceNamespace)]
        public FindAssignmentsResponse FindAssignments([XmlElement(Namespace = ServiceNamespace)] FindAssignmentsRequest FindAssignmentsRequest)
        {
            return (FindAssignmentsResponse)Invoke("FindAssignments", new object[] { FindAssignmentsRequest })[0];
        }

        /// <summary>
        /// A SOAP fault from the server comes out of Invoke as a SoapException, so a fault reaches
        /// the caller as an exception rather than as a response object.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/SaveAssignments", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("SaveAssignmentsResponse", Namespace = ServiceNamespace)]
        public SaveAssignmentsResponse SaveAssignments([XmlElement(Namespace = ServiceNamespace)] SaveAssignmentsRequest SaveAssignmentsRequest)
        {
            return (SaveAssignmentsResponse)Invoke("SaveAssignments", new object[] { SaveAssignmentsRequest })[0];
        }

        /// <summary>
        /// Transport failures, such as an unreachable host or an HTTP error status without a SOAP
        /// fault, surface as a WebException. No method here catches or translates exceptions.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/DeleteAssignments", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("DeleteAssignmentsResponse", Namespace = ServiceNamespace)]
        public DeleteAssignmentsResponse DeleteAssignments([XmlElement(Namespace = ServiceNamespace)] DeleteAssignmentsRequest DeleteAssignmentsRequest)
        {
            return (DeleteAssignmentsResponse)Invoke("DeleteAssignments", new object[] { DeleteAssignmentsRequest })[0];
        }

        /// <summary>
        /// Use = Literal means the body follows the plain XmlSerializer mapping of the request and
        /// response types, with no SOAP-encoding type attributes. Their XML mapping attributes
        /// therefore decide the exact element and attribute names sent and expected.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindClientData", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindClientDataResponse", Namespace = ServiceNamespace)]
        public FindClientDataResponse FindClientData([XmlElement(Namespace = ServiceNamespace)] FindClientDataRequest FindClientDataRequest)
        {
            return (FindClientDataResponse)Invoke("FindClientData", new object[] { FindClientDataRequest })[0];
        }

        /// <summary>
        /// All operations share the one endpoint in Url. The server tells FindClientBlobs apart
        /// from FindClientData only by the SOAPAction header and the body element, not by the URL
        /// path.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindClientBlobs", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindClientBlobsResponse", Namespace = ServiceNamespace)]
        public FindClientBlobsResponse FindClientBlobs([XmlElement(Namespace = ServiceNamespace)] FindClientBlobsRequest FindClientBlobsRequest)
        {
            return (FindClientBlobsResponse)Invoke("FindClientBlobs", new object[] { FindClientBlobsRequest })[0];
        }

        /// <summary>
        /// Nothing is added to SaveClientBlobsRequest here: any request id or session id it carries
        /// is whatever the caller set before the call.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/SaveClientBlobs", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("SaveClientBlobsResponse", Namespace = ServiceNamespace)]
        public SaveClientBlobsResponse SaveClientBlobs([XmlElement(Namespace = ServiceNamespace)] SaveClientBlobsRequest SaveClientBlobsRequest)
        {
            return (SaveClientBlobsResponse)Invoke("SaveClientBlobs", new object[] { SaveClientBlobsRequest })[0];
        }

        /// <summary>
        /// No argument check is made; the request object goes to Invoke unchanged.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindCampuses", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindCampusesResponse", Namespace = ServiceNamespace)]
        public FindCampusesResponse FindCampuses([XmlElement(Namespace = ServiceNamespace)] FindCampusesRequest FindCampusesRequest)
        {
            return (FindCampusesResponse)Invoke("FindCampuses", new object[] { FindCampusesRequest })[0];
        }

        /// <summary>
        /// The returned object is built fresh by the deserializer for this call, and the class
        /// keeps no reference to requests or responses after returning.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindAnswers", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindAnswersResponse", Namespace = ServiceNamespace)]
        public FindAnswersResponse FindAnswers([XmlElement(Namespace = ServiceNamespace)] FindAnswersRequest FindAnswersRequest)
        {
            return (FindAnswersResponse)Invoke("FindAnswers", new object[] { FindAnswersRequest })[0];
        }

        /// <summary>
        /// SaveAnswers, like the other Save and Delete operations, hands back the server's response
        /// object as is. Any success indication inside it is left for the caller to read.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/SaveAnswers", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("SaveAnswersResponse", Namespace = ServiceNamespace)]
        public SaveAnswersResponse SaveAnswers([XmlElement(Namespace = ServiceNamespace)] SaveAnswersRequest SaveAnswersRequest)
        {
            return (SaveAnswersResponse)Invoke("SaveAnswers", new object[] { SaveAnswersRequest })[0];
        }

        /// <summary>
        /// FindUsers sends only the filters set on the request; this class fills in no defaults.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindUsers", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindUsersResponse", Namespace = ServiceNamespace)]
        public FindUsersResponse FindUsers([XmlElement(Namespace = ServiceNamespace)] FindUsersRequest FindUsersRequest)
        {
            return (FindUsersResponse)Invoke("FindUsers", new object[] { FindUsersRequest })[0];
        }

        /// <summary>
        /// Returns FindTagsResponse, whereas IWebServiceApi.FindTags returns a List&lt;string&gt;
        /// directly, so the two signatures are not interchangeable.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindTags", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindTagsResponse", Namespace = ServiceNamespace)]
        public FindTagsResponse FindTags([XmlElement(Namespace = ServiceNamespace)] FindTagsRequest FindTagsRequest)
        {
            return (FindTagsResponse)Invoke("FindTags", new object[] { FindTagsRequest })[0];
        }

        /// <summary>
        /// This client saves one document per SaveDocument call, while IWebServiceApi also declares
        /// a plural SaveDocuments.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindDocuments", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindDocumentsResponse", Namespace = ServiceNamespace)]
        public FindDocumentsResponse FindDocuments([XmlElement(Namespace = ServiceNamespace)] FindDocumentsRequest FindDocumentsRequest)
        {
            return (FindDocumentsResponse)Invoke("FindDocuments", new object[] { FindDocumentsRequest })[0];
        }

        /// <summary>
        /// Each SaveDocument call is a separate HTTP round trip, so saving several documents takes
        /// several calls, and some of them can fail while others succeed.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/SaveDocument", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("SaveDocumentResponse", Namespace = ServiceNamespace)]
        public SaveDocumentResponse SaveDocument([XmlElement(Namespace = ServiceNamespace)] SaveDocumentRequest SaveDocumentRequest)
        {
            return (SaveDocumentResponse)Invoke("SaveDocument", new object[] { SaveDocumentRequest })[0];
        }

        /// <summary>
        /// FindTasks, SaveTask and DeleteTask use the same namespace and binding as every other
        /// method; only the operation name in the SOAPAction differs.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindTasks", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindTasksResponse", Namespace = ServiceNamespace)]
        public FindTasksResponse FindTasks([XmlElement(Namespace = ServiceNamespace)] FindTasksRequest FindTasksRequest)
        {
            return (FindTasksResponse)Invoke("FindTasks", new object[] { FindTasksRequest })[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "/SaveTask", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("SaveTaskResponse", Namespace = ServiceNamespace)]
        public SaveTaskResponse SaveTask([XmlElement(Namespace = ServiceNamespace)] SaveTaskRequest SaveTaskRequest)
        {
            return (SaveTaskResponse)Invoke("SaveTask", new object[] { SaveTaskRequest })[0];
        }

        /// <summary>
        /// DeleteTask is an ordinary SOAP call like the finds; nothing on the client side removes
        /// or caches anything.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/DeleteTask", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("DeleteTaskResponse", Namespace = ServiceNamespace)]
        public DeleteTaskResponse DeleteTask([XmlElement(Namespace = ServiceNamespace)] DeleteTaskRequest DeleteTaskRequest)
        {
            return (DeleteTaskResponse)Invoke("DeleteTask", new object[] { DeleteTaskRequest })[0];
        }

        /// <summary>
        /// FindQuestionMaps, SaveQuestionMap and DeleteQuestionMap mirror the find, save and delete
        /// set used for tasks.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindQuestionMaps", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindQuestionMapsResponse", Namespace = ServiceNamespace)]
        public FindQuestionMapsResponse FindQuestionMaps([XmlElement(Namespace = ServiceNamespace)] FindQuestionMapsRequest FindQuestionMapsRequest)
        {
            return (FindQuestionMapsResponse)Invoke("FindQuestionMaps", new object[] { FindQuestionMapsRequest })[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "/SaveQuestionMap", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("SaveQuestionMapResponse", Namespace = ServiceNamespace)]
        public SaveQuestionMapResponse SaveQuestionMap([XmlElement(Namespace = ServiceNamespace)] SaveQuestionMapRequest SaveQuestionMapRequest)
        {
            return (SaveQuestionMapResponse)Invoke("SaveQuestionMap", new object[] { SaveQuestionMapRequest })[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "/DeleteQuestionMap", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("DeleteQuestionMapResponse", Namespace = ServiceNamespace)]
        public DeleteQuestionMapResponse DeleteQuestionMap([XmlElement(Namespace = ServiceNamespace)] DeleteQuestionMapRequest DeleteQuestionMapRequest)
        {
            return (DeleteQuestionMapResponse)Invoke("DeleteQuestionMap", new object[] { DeleteQuestionMapRequest })[0];
        }

        /// <summary>
        /// Assignment logs have a find and a single save operation, but this client has no delete
        /// for them.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/FindAssignmentLogs", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FindAssignmentLogsResponse", Namespace = ServiceNamespace)]
        public FindAssignmentLogsResponse FindAssignmentLogs([XmlElement(Namespace = ServiceNamespace)] FindAssignmentLogsRequest FindAssignmentLogsRequest)
        {
            return (FindAssignmentLogsResponse)Invoke("FindAssignmentLogs", new object[] { FindAssignmentLogsRequest })[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "/SaveAssignmentLog", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("SaveAssignmentLogResponse", Namespace = ServiceNamespace)]
        public SaveAssignmentLogResponse SaveAssignmentLog([XmlElement(Namespace = ServiceNamespace)] SaveAssignmentLogRequest SaveAssignmentLogRequest)
        {
            return (SaveAssignmentLogResponse)Invoke("SaveAssignmentLog", new object[] { SaveAssignmentLogRequest })[0];
        }

        /// <summary>
        /// LogDataPoints sends data to the remote service; it has no connection to the Logger
        /// class, which writes only to local trace listeners.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/LogDataPoints", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("LogDataPointsResponse", Namespace = ServiceNamespace)]
        public LogDataPointsResponse LogDataPoints([XmlElement(Namespace = ServiceNamespace)] LogDataPointsRequest LogDataPointsRequest)
        {
            return (LogDataPointsResponse)Invoke("LogDataPoints", new object[] { LogDataPointsRequest })[0];
        }

        /// <summary>
        /// This class keeps no field for any session value in the reply. A later request that needs
        /// one must get it from its own request object or from state the caller configures on the
        /// base class.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/Login", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("LoginResponse", Namespace = ServiceNamespace)]
        public LoginResponse Login([XmlElement(Namespace = ServiceNamespace)] LoginRequest LoginRequest)
        {
            return (LoginResponse)Invoke("Login", new object[] { LoginRequest })[0];
        }

        /// <summary>
        /// Nothing here tracks whether Login has run. Logout and KeepSessionAlive simply send their
        /// requests, and the server's reply decides the outcome.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/Logout", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("LogoutResponse", Namespace = ServiceNamespace)]
        public LogoutResponse Logout([XmlElement(Namespace = ServiceNamespace)] LogoutRequest LogoutRequest)
        {
            return (LogoutResponse)Invoke("Logout", new object[] { LogoutRequest })[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "/KeepSessionAlive", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("KeepSessionAliveResponse", Namespace = ServiceNamespace)]
        public KeepSessionAliveResponse KeepSessionAlive([XmlElement(Namespace = ServiceNamespace)] KeepSessionAliveRequest KeepSessionAliveRequest)
        {
            return (KeepSessionAliveResponse)Invoke("KeepSessionAlive", new object[] { KeepSessionAliveRequest })[0];
        }

        /// <summary>
        /// GetUrl is a remote operation returning GetUrlResponse; it does not change the Url
        /// property inherited from the base class.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "/GetUrl", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetUrlResponse", Namespace = ServiceNamespace)]
        public GetUrlResponse GetUrl([XmlElement(Namespace = ServiceNamespace)] GetUrlRequest GetUrlRequest)
        {
            return (GetUrlResponse)Invoke("GetUrl", new object[] { GetUrlRequest })[0];
        }
    }
}
