/*
 * Wraps a SOAP service client so that callers work with KWS* objects, lists and booleans instead
 * of raw service types. Most public calls follow one path. They build a request through
 * RequestTypeFactory with the stored SessionId, set only the filters the caller supplied, and call
 * the client. They accept the reply only if IsValidResponse passes, then convert it. On an
 * exception they add the inputs to ex.Data, log it, and return null, false or an empty value.
 * Login sets the SessionId that later requests carry, and Logout or a failed KeepSessionAlive
 * clears it. Settings, word lists, toolbar sets and library storage are kept as named client-data
 * records with blobs, handled by private Retrieve and SaveClientBlob helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Web.Services.Protocols;
using System.Web.Services;
using KWSClasses;
using KWSClasses.Logging;
using KurzweilWebServices;

namespace WebServiceProxy.KWSProxy
{
    /// <summary>
    /// Each instance owns one service client, created in the constructor and released by Dispose,
    /// and one SessionId shared by every call made through it. Outside Dispose itself nothing reads
    /// m_Disposed, and no member takes a lock, so all calls on an instance act on the same client
    /// and the same session value.
    /// </summary>
    public class KWSProxy : IWebServiceApi, IDisposable
    {
        /// <summary>
        /// Fallback endpoint that GetProxyUrl returns when neither registry location yields a value
        /// or the registry read throws.
        /// </summary>
        public const string                 DEFAULT_WEB_SERVICE_URL         = @"https://kws.example:443/ws/k3000";

        /// <summary>
        /// The client every service call goes through; its Url is set once in the constructor and
        /// the client is disposed by Dispose(bool).
        /// </summary>
        private K3000Service                m_KWSProxy;
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose does nothing.
        /// </summary>
        private bool                        m_Disposed;
        /// <summary>
        /// The string tables below are indexed by casting the matching private enum to int, so each
        /// array must keep the same order and length as its enum. Reordering one without the other
        /// sends the wrong name, and an enum value past the array end throws
        /// IndexOutOfRangeException. EntityTypeNames and Modules supply a new record's EntityType
        /// and Module.
        /// </summary>
        private string[]                    EntityTypeNames                 = {"Site", "User"};
        /// <summary>
        /// Each entry is used three ways: as the DataType filter in FindClientData, as the default
        /// Name of a newly created record, and as the blob's contentType. The A3Properties entry
        /// also names the XML element that PrepareA3KeyStorage writes and GetA3KeyStorageProp
        /// searches for.
        /// </summary>
        private string[]                    BlobType                        = {"ULType", "A3Properties", "LANProperties", "Preferences", "WordList", "OCRCorrections", "Pronunciations", "ToolbarSets"};
        private string[]                    Modules                         = {"Universal Library", "User Preferences"};
        /// <summary>
        /// Attribute names of the single XML element that holds library storage settings; indexed
        /// with A3PropIndex.
        /// </summary>
        private string[]                    A3PropNames                     = {"bucketName", "accessKey", "secretKey"};
        private enum A3PropIndex            { BUCKETNAME, ACCESSKEY, SECRETKEY };
        private enum BlobTypeIndex          { ULTYPE, A3PROPERTIES, LANPROPERTIES, PREFERENCES, WORDLIST, OCRCORRECTIONS, PRONUNCIATIONS, TOOLBARSETS };
        private enum EntityTypeIndex        { SITE, USER };
        private enum ModuleIndex            { UNIVLIB, USERPREFS};
        
        /////////////////////////////////////////////////////////////////////////////////
        ///
        /// Constructor/Dispose
        ///
        /////////////////////////////////////////////////////////////////////////////////
        #region Constructor/Dispose

        public KWSProxy()
                : this(null, null) { }

        public KWSProxy(string kwsUrl)
                : this(null, kwsUrl) { }

        /// <summary>
        /// Stores the session id as given, so a caller that already holds a session can reuse it
        /// without calling Login. A null or empty URL falls back to GetProxyUrl, which reads the
        /// registry and otherwise returns DEFAULT_WEB_SERVICE_URL. The chosen URL is set once on a
        /// new client. Example: new KWSProxy() leaves SessionId null and takes the URL from the
        /// registry, so every request before Login is built with a null session.
        /// </summary>
        public KWSProxy(string i_SessionGuid, string kwsUrl)
        {
            SessionId = i_SessionGuid;

            if (m_KWSProxy == null)
            {
                if (string.IsNullOrEmpty(kwsUrl))
                    kwsUrl = GetProxyUrl();

                m_KWSProxy = new K3000Service();
                m_KWSProxy.Url = kwsUrl;
            }
        }

        /// <summary>
        /// Set privately by the constructor, Login, Logout and KeepSessionAlive. Every
        /// RequestTypeFactory call reads it, so a change affects all later calls on this instance.
        /// </summary>
        public string SessionId { get; private set; }
        public string UserAgent { get; set; }
        public int MajorVersionNumber { get; set; }
        public int MinorVersionNumber { get; set; }

        /// <summary>
        /// Releases the client through Dispose(bool) and suppresses finalization; repeat calls do
        /// nothing because of m_Disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path releases the client. The flag is set either way so the work
        /// happens at most once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing && (m_KWSProxy != null))
                    m_KWSProxy.Dispose();
                m_Disposed = true;
            }
        }

        #endregion Constructor/Dispose


        /////////////////////////////////////////////////////////////////////////////////
        ///
        /// IWebServiceApi implementation
        ///
        /////////////////////////////////////////////////////////////////////////////////
        #region IWebServiceApi implementation

        // 4.2.4 KSIL:Timestamps(Version Control) ?
        #region 4.2.4 KSIL:Timestamps(Version Control)
        public int ReadPageInfoVersionNumber(string i_UserID)
        {
            return -1;
        }
        public bool ReadPageInfo(string i_UserID, string i_PreferencesFileName)
        {
            return true;
        }
        public bool UpdatePageInfo(string i_UserID, string i_PreferencesFileName)
        {
            return true;
        }
        #endregion // 4.2.4 KSIL:Timestamps(Version Control)


        //// 4.3.1 KWClasses:Table
        #region 4.3.1 KWClasses:Table

        public KWSClass[] FindClasses(List<string> i_ClassIDs,
                                        List<string> i_TeacherIDs,
                                        List<string> i_CampusIDs,
                                        string i_DistrictID,
                                        bool i_ActiveOnly)
        {
            // Logs the sizes of the ID lists rather than their contents; "null" separates a
            // missing list from an empty one, which logs 0.
            Logger.LogInfo("KWSProxy.FindClasses start. ClassIDs: {0} TeacherIDs: {1} CampusIDs: {2} DistrictID: {3} ActiveOnly: {4}",
                            (i_ClassIDs == null) ? "null" : i_ClassIDs.Count.ToString(),
                            (i_TeacherIDs == null) ? "null" : i_TeacherIDs.Count.ToString(),
                            (i_CampusIDs == null) ? "null" : i_CampusIDs.Count.ToString(),
                            (i_DistrictID != null) ? i_DistrictID : "null", 
                            i_ActiveOnly);

            KWSClass[] ret = null;
            FindClassesRequest fcRequest = null;
            FindClassesResponse fcResponse = null;

            try
            {
                // Lists are sent only when non-null and non-empty, and the district id only when
                // KWSUtilities.IsValidId accepts it, so an empty list means the same as no filter.
                // ActiveOnly is always sent. Example: i_ClassIDs = [] with i_DistrictID = null
                // produces a request with no class, teacher, campus or district filter.
                fcRequest = RequestTypeFactory.New<FindClassesRequest>(this.SessionId);
                if ((i_ClassIDs != null) && (i_ClassIDs.Count > 0))
                    fcRequest.ClassIds = i_ClassIDs.ToArray();
                if ((i_TeacherIDs != null) && (i_TeacherIDs.Count > 0))
                    fcRequest.TeacherIds = i_TeacherIDs.ToArray();
                if ((i_CampusIDs != null) && (i_CampusIDs.Count > 0))
                    fcRequest.CampusIds = i_CampusIDs.ToArray();
                if (KWSUtilities.IsValidId(i_DistrictID))
                    fcRequest.DistrictId = i_DistrictID;
                fcRequest.ActiveOnly = i_ActiveOnly;

                fcResponse = m_KWSProxy.FindClasses(fcRequest);
                // The reply is used only if Success is set, Errors is null and the reply echoes
                // this request's RequestId. Otherwise, or when Classes is null, the method returns
                // null. It also returns null after an exception, so callers cannot tell "nothing
                // found" from failure by the return value alone.
                if (IsValidResponse(fcResponse, fcRequest.RequestId))
                    if (fcResponse.Classes != null)
                        ret = KWSConversionMethods.ToKWSClassArray(fcResponse.Classes);
            }
            catch (Exception ex)
            {
                // Annotates the exception with the same summaries the start log used, logs it, and
                // returns null instead of rethrowing.
                ex.Data.Add("ClassIDs", (i_ClassIDs == null) ? "null" : i_ClassIDs.Count.ToString());
                ex.Data.Add("TeacherIDs", (i_TeacherIDs == null) ? "null" : i_TeacherIDs.Count.ToString());
                ex.Data.Add("CampusIDs", (i_CampusIDs == null) ? "null" : i_CampusIDs.Count.ToString());
                ex.Data.Add("DistrictID", (i_DistrictID != null) ? i_DistrictID : "null");
                ex.Data.Add("ActiveOnly", i_ActiveOnly);
                Logger.LogException(ex, "KWSProxy.FindClasses");
            }
            Logger.LogInfo("KWSProxy.FindClasses end. Classes: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }

        #endregion // 4.3.1 KWClasses:Table


        //// 4.3.2 KWAssignments:Table
        #region 4.3.2 KWAssignments:Table

        public KWSAssignment[] FindAssignments(List<string> i_AssignmentIDs,
                                                List<string> i_TaskIDs,
                                                string i_TeacherID,
                                                List<string> i_StudentIDs,
                                                List<KWSAssignmentStatusType> i_States,
                                                DateTime i_BeforeTime,
                                                DateTime i_AfterTime)
        {
            Logger.LogInfo("KWSProxy.FindAssignments start. AssignmentIDs: {0} TaskIDs: {1} StudentIDs: {2} States: {3} TeacherID: {4}",
                            (i_AssignmentIDs == null) ? "null" : i_AssignmentIDs.Count.ToString(),
                            (i_TaskIDs == null) ? "null" : i_TaskIDs.Count.ToString(),
                            (i_StudentIDs == null) ? "null" : i_StudentIDs.Count.ToString(),
                            (i_States == null) ? "null" : i_States.Count.ToString(),
                            (i_TeacherID != null) ? i_TeacherID : "null");

            KWSAssignment[] ret = null;
            FindAssignmentsRequest faRequest = null;
            FindAssignmentsResponse faResponse = null;

            try
            {
                faRequest = RequestTypeFactory.New<FindAssignmentsRequest>(this.SessionId);
                if ((i_AssignmentIDs != null) && (i_AssignmentIDs.Count > 0))
                    faRequest.AssignmentIds = i_AssignmentIDs.ToArray();
                if ((i_TaskIDs != null) && (i_TaskIDs.Count > 0))
                    faRequest.TaskIds = i_TaskIDs.ToArray();
                if (KWSUtilities.IsValidId(i_TeacherID))
                    faRequest.TeacherId = i_TeacherID;
                if ((i_StudentIDs != null) && (i_StudentIDs.Count > 0))
                    faRequest.StudentIds = i_StudentIDs.ToArray();
                // Unlike the ID lists, States is sent whenever it is non-null, so an empty list
                // produces an empty States array rather than omitting the filter. Each element is
                // assigned directly, which relies on KWSAssignmentStatusType converting to
                // AssignmentStatusType.
                if (i_States != null)
                {
                    faRequest.States = new AssignmentStatusType[i_States.Count];
                    for (int i = 0; i < faRequest.States.Length; i++)
                        faRequest.States[i] = i_States[i];
                }
                // DateTime.MaxValue and DateTime.MinValue are the "no bound" values. Only a real
                // time is copied and gets its ...Specified flag set, which tells the XML
                // serializer to emit the element. Example: passing MinValue for i_AfterTime leaves
                // AfterModifiedTimeSpecified false, so no lower bound is sent.
                if (i_BeforeTime != DateTime.MaxValue)
                {
                    faRequest.BeforeModifiedTime = i_BeforeTime;
                    faRequest.BeforeModifiedTimeSpecified = true;
                }
                if (i_AfterTime != DateTime.MinValue)
                {
                    faRequest.AfterModifiedTime = i_AfterTime;
                    faRequest.AfterModifiedTimeSpecified = true;
                }
                
                faResponse = m_KWSProxy.FindAssignments(faRequest);
                // A valid reply with no Assignments is logged and gives null. When assignments are
                // present, AssignmentHistories travels with them into the converter.
                if (IsValidResponse(faResponse, faRequest.RequestId))
                {
                    if (faResponse.Assignments != null)
                        ret = KWSConversionMethods.ToKWSAssignmentArray(faResponse.Assignments, faResponse.AssignmentHistories);
                    else
                        Logger.LogInfo("KWSProxy.FindAssignments - No Assignments");
                }
                else if (faResponse.Errors != null)
                {
                    // An invalid reply that carries errors logs only the first error's
                    // description. If Errors is null, nothing extra is logged and null is
                    // returned.
                    Logger.LogInfo("KWSProxy.FindAssignments - Invalid Response: {0}", faResponse.Errors[0].Description);
                }

            }
            catch (Exception ex)
            {
                ex.Data.Add("AssignmentIDs", (i_AssignmentIDs == null) ? "null" : i_AssignmentIDs.Count.ToString());
                ex.Data.Add("TaskIDs", (i_TaskIDs == null) ? "null" : i_TaskIDs.Count.ToString());
                ex.Data.Add("StudentIDs", (i_StudentIDs == null) ? "null" : i_StudentIDs.Count.ToString());
                ex.Data.Add("States", (i_States == null) ? "null" : i_States.Count.ToString());
                ex.Data.Add("TeacherID", (i_TeacherID != null) ? i_TeacherID : "null");
                Logger.LogException(ex, "KWSProxy.FindAssignments");
            }
            Logger.LogInfo("KWSProxy.FindAssignments end. Assignments: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }

        /// <summary>
        /// Maps one client assignment to the wire type. Begin and due times are sent only when they
        /// are real values, not the MinValue or MaxValue markers, by setting the matching Specified
        /// flags. Status is always marked specified, and ResponseDocumentId stays unset unless
        /// IsValidId accepts it. A null i_Assignment throws NullReferenceException, which the
        /// calling SaveAssignments catches.
        /// </summary>
        private AssignmentType AssignmentToAssignmentType(KWSAssignment i_Assignment)
        {
            AssignmentType ret = new AssignmentType();
            ret.AssignmentId = i_Assignment.AssignmentID;
            ret.TaskId = i_Assignment.TaskID;
            ret.ClassId = i_Assignment.ClassID;
            ret.StudentId = i_Assignment.StudentID;
            if ((i_Assignment.BeginTime != DateTime.MinValue) && (i_Assignment.BeginTime != DateTime.MaxValue))
            {
                ret.BeginTime = i_Assignment.BeginTime;
                ret.BeginTimeSpecified = true;
            }
            else
                ret.BeginTimeSpecified = false;
            if ((i_Assignment.DueTime != DateTime.MinValue) && (i_Assignment.DueTime != DateTime.MaxValue))
            {
                ret.DueTime = i_Assignment.DueTime;
                ret.DueTimeSpecified = true;
            }
            else
                ret.DueTimeSpecified = false;
            ret.Status = i_Assignment.Status;
            ret.StatusSpecified = true;
            if (KWSUtilities.IsValidId(i_Assignment.ResponseDocumentID))
                ret.ResponseDocumentId = i_Assignment.ResponseDocumentID;

            return ret;
        }

        /// <summary>
        /// Sends all assignments in one request, so the caller gets a single bool for the whole
        /// batch. A null array returns false without a service call. An empty array still sends a
        /// request with zero assignments.
        /// </summary>
        public bool SaveAssignments(KWSAssignment[] i_Assignments)
        {
            Logger.LogInfo("KWSProxy.SaveAssignments start. Assignments: {0}", (i_Assignments != null) ? i_Assignments.Length.ToString() : "null");

            bool ret = false;
            if (i_Assignments != null)
            {
                try
                {
                    SaveAssignmentsRequest requestObject = RequestTypeFactory.New<SaveAssignmentsRequest>(this.SessionId);
                    int count = i_Assignments.Length;
                    AssignmentType[] assignments = new AssignmentType[count];
                    for (int i = 0; i < count; i++)
                    {
                        assignments[i] = this.AssignmentToAssignmentType(i_Assignments[i]);
                    }
                    requestObject.Assignments = assignments;
                    SaveAssignmentsResponse responseValue = m_KWSProxy.SaveAssignments(requestObject);
                    if (this.IsValidResponse(responseValue, requestObject.RequestId))
                    {
                        ret = true;
                    }
                }
                catch (Exception ex)
                {
                    ex.Data.Add("AssignmentIDs", (i_Assignments != null) ? i_Assignments.Length.ToString() : "null");
                    Logger.LogException(ex, "KWSProxy.SaveAssignments");
                }
            }
            Logger.LogInfo("KWSProxy.SaveAssignments end. Result: {0}", ret);
            return ret;
        }

        /// <summary>
        /// Wraps one assignment in a one-element array so single and batch saves share one path. A
        /// null argument becomes an array holding null, which fails during conversion and returns
        /// false.
        /// </summary>
        public bool SaveAssignment(KWSAssignment i_Assignment)
        {
            KWSAssignment[] assignments = new KWSAssignment[] { i_Assignment };
            return this.SaveAssignments(assignments);
        }

        /// <summary>
        /// One request deletes every listed id. A null list returns false without a call, while an
        /// empty list is still sent.
        /// </summary>
        public bool DeleteAssignments(List<string> i_AssignmentIDs)
        {
            Logger.LogInfo("KWSProxy.DeleteAssignments start. AssignmentIDs: {0}", 
                           (i_AssignmentIDs != null) ? i_AssignmentIDs.Count.ToString() : "null");

            bool ret = false;
            if (i_AssignmentIDs != null)
            {
                try
                {
                    DeleteAssignmentsRequest requestObject = RequestTypeFactory.New<DeleteAssignmentsRequest>(this.SessionId);
                    requestObject.AssignmentIds = i_AssignmentIDs.ToArray();
                    DeleteAssignmentsResponse responseValue = m_KWSProxy.DeleteAssignments(requestObject);
                    if (this.IsValidResponse(responseValue, requestObject.RequestId))
                    {
                        ret = true;
                    }
                }
                catch (Exception ex)
                {
                    ex.Data.Add("AssignmentIDs", (i_AssignmentIDs != null) ? i_AssignmentIDs.Count.ToString() : "null");
                    Logger.LogException(ex, "KWSProxy.DeleteAssignments");
                }
            }
            Logger.LogInfo("KWSProxy.DeleteAssignments end. Result: {0}", ret);
            return ret;
        }

        #endregion // 4.3.2 KWAssignments:Table


        //// 4.3.3 KWUserSettings:Table
        #region 4.3.3 KWUserSettings:Table

        #region Backend Data/Blob Methods

        private ClientDataType[] RetrieveData(string i_SiteID, BlobTypeIndex i_BlobType, string i_Name)
        {
            // Finds the client-data records of one type for one entity. Callers pass user ids as
            // well as site ids here, and the id goes out as a one-element EntityIds array. Returns
            // null on an invalid reply, no records or an exception, and callers read null as "not
            // found".
            Logger.LogInfo("KWSProxy.RetrieveData start. ID: {0} BlobType: {1} Name: {2}", i_SiteID, this.BlobType[(int)i_BlobType], i_Name);

            ClientDataType[] ret = null;
            FindClientDataRequest fcdRequest = null;
            FindClientDataResponse fcdResponse = null;

            try
            {
                fcdRequest = RequestTypeFactory.New<FindClientDataRequest>(this.SessionId);
                fcdRequest.EntityIds = new string[] { i_SiteID };
                fcdRequest.DataType = this.BlobType[(int)i_BlobType];
                // Every lookup sends Version 1 with ExactMatch set. Name is added only when
                // non-empty, so an empty name returns every record of the type for the entity.
                // Example: RetrieveData(site, ULTYPE, "") matches all ULType records of that site.
                fcdRequest.Version = 1;
                fcdRequest.VersionSpecified = true;
                fcdRequest.ExactMatch = true;
                fcdRequest.ExactMatchSpecified = true;
                if ((i_Name != null) && (i_Name.Length > 0))
                    fcdRequest.Name = i_Name;

                fcdResponse = m_KWSProxy.FindClientData(fcdRequest);
                // Returns the raw service records, possibly an empty array, without conversion.
                if (IsValidResponse(fcdResponse, fcdRequest.RequestId))
                    if (fcdResponse.ClientDataArray != null)
                        ret = fcdResponse.ClientDataArray;
            }
            catch (Exception ex)
            {
                ex.Data.Add("SiteID", i_SiteID);
                ex.Data.Add("BlobTypeIndex", i_BlobType.ToString());
                ex.Data.Add("Name", i_Name);
                Logger.LogException(ex, "KWSProxy.RetrieveData");
            }
            Logger.LogInfo("KWSProxy.RetrieveData end. DataCount: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }

        private ClientDataType RetrieveOneData(string i_SiteID, BlobTypeIndex i_BlobType, string i_Name)
        {
            // Reduces a lookup to a single record. Exactly one match returns it; zero matches,
            // several matches or a failed lookup all return null. With an empty name, several
            // records of one type can match, for example three word lists for one user, and then
            // the result is null.
            Logger.LogInfo("KWSProxy.RetrieveOneData start. ID: {0} BlobType: {1} Name: {2}", i_SiteID, this.BlobType[(int)i_BlobType], i_Name);
            ClientDataType ret = null;
            try
            {
                ClientDataType[] data = this.RetrieveData(i_SiteID, i_BlobType, i_Name);
                if (data != null)
                {
                    if (data.Length == 1)  // should only have 1 because we are specifying name
                        ret = data[0];
                }
            }
            catch (Exception ex)
            {
                ex.Data.Add("SiteID", i_SiteID);
                ex.Data.Add("BlobTypeIndex", i_BlobType.ToString());
                ex.Data.Add("Name", i_Name);
                Logger.LogException(ex, "KWSProxy.RetrieveOneData");
            }
            Logger.LogInfo("KWSProxy.RetrieveOneData end. Found: {0}", !(ret == null));
            return ret;
        }

        private ClientDataType RetrieveOneData(string i_SiteID, BlobTypeIndex i_BlobType)
        {
            // No-name form: the empty name removes the Name filter. This overload logs its own
            // start line before the named overload logs another.
            Logger.LogInfo("KWSProxy.RetrieveOneData start. ID: {0} BlobType: {1}", i_SiteID, this.BlobType[(int)i_BlobType]);
            return RetrieveOneData(i_SiteID, i_BlobType, "");
        }

        private ClientBlobType[] RetrieveBlobs(string i_SiteID, BlobTypeIndex i_BlobType, string i_Name)
        {
            // Takes two round trips. First RetrieveData finds the records, then their
            // ClientDataIds are sent to FindClientBlobs to fetch the records with contents. If the
            // first step returns null, no second call is made. An empty record array still sends a
            // blob request with no ids.
            Logger.LogInfo("KWSProxy.RetrieveBlobs start. ID: {0} BlobType: {1} Name: {2}", i_SiteID, this.BlobType[(int)i_BlobType], i_Name);

            ClientBlobType[] ret = null;
            try
            {
                ClientDataType[] data = this.RetrieveData(i_SiteID, i_BlobType, i_Name);
                if (data != null)
                {
                    FindClientBlobsRequest fcbRequest = RequestTypeFactory.New<FindClientBlobsRequest>(this.SessionId);
                    int count = data.Length;
                    string[] clientDataIds = new string[count];
                    for (int i = 0; i < count; i++)
                        clientDataIds[i] = data[i].ClientDataId;
                    fcbRequest.ClientDataIds = clientDataIds;

                    FindClientBlobsResponse fcbResponse = m_KWSProxy.FindClientBlobs(fcbRequest);
                    if (IsValidResponse(fcbResponse, fcbRequest.RequestId))
                        if (fcbResponse.ClientBlobs != null)
                            ret = fcbResponse.ClientBlobs;
                }
            }
            catch (Exception ex)
            {
                ex.Data.Add("SiteID", i_SiteID);
                ex.Data.Add("BlobType", i_BlobType.ToString());
                ex.Data.Add("Name", i_Name);
                Logger.LogException(ex, "KWSProxy.RetrieveBlobs");
            }
            Logger.LogInfo("KWSProxy.RetrieveBlobs end. Blobs: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }

        private ClientBlobType RetrieveOneBlob(string i_SiteID, BlobTypeIndex i_BlobType, string i_Name)
        {
            // Applies the same single-match rule as RetrieveOneData to blobs: zero or several
            // blobs give null, and so does any failure in either round trip.
            Logger.LogInfo("KWSProxy.RetrieveOneBlob start. ID: {0} BlobType: {1} Name: {2}", i_SiteID, this.BlobType[(int)i_BlobType], i_Name);
            ClientBlobType ret = null;
            try
            {
                ClientBlobType[] blobs = this.RetrieveBlobs(i_SiteID, i_BlobType, i_Name);
                if (blobs != null)
                {
                    if (blobs.Length == 1)  // should only have 1 because we are specifying name
                        ret = blobs[0];
                }
            }
            catch (Exception ex)
            {
                ex.Data.Add("SiteID", i_SiteID);
                ex.Data.Add("BlobType", i_BlobType.ToString());
                ex.Data.Add("Name", i_Name);
                Logger.LogException(ex, "KWSProxy.RetrieveOneBlob");
            }
            Logger.LogInfo("KWSProxy.RetrieveOneBlob end. Found: {0}", !(ret == null));
            return ret;
        }

        private ClientBlobType RetrieveOneBlob(string i_SiteID, BlobTypeIndex i_BlobType)
        {
            Logger.LogInfo("KWSProxy.RetrieveOneBlob start. ID: {0} BlobType: {1}", i_SiteID, this.BlobType[(int)i_BlobType]);
            return RetrieveOneBlob(i_SiteID, i_BlobType, "");
        }

        /// <summary>
        /// Inserts or updates one named blob record for an entity. It first looks up the record
        /// with the same type and i_Name. If one is found, that record keeps its id, entity, module
        /// and MIME type, and only its name, version and time change, so i_EntityType, i_Module and
        /// i_MimeType matter only for a new record. If none is found, a new record gets a fresh
        /// GUID id and, when i_Name is empty, the type name as its name.
        /// </summary>
        private bool SaveClientBlob(string i_ID, EntityTypeIndex i_EntityType, ModuleIndex i_Module, BlobTypeIndex i_BlobType, byte[] i_BlobValue, string i_MimeType, int i_Version, string i_Name, string i_NewName)
        {
            Logger.LogInfo("KWSProxy.SaveClientBlob start. ID: {0} EntityType: {1} Module: {2} BlobType: {3} BlobValue: {4} Version: {5} Name: {6} NewName: {7}",
                            i_ID, this.EntityTypeNames[(int)i_EntityType], this.Modules[(int)i_Module], this.BlobType[(int)i_BlobType], (i_BlobValue != null) ? i_BlobValue.Length.ToString() : "null", 
                            i_Version, i_Name, i_NewName);

            bool ret = false;
            SaveClientBlobsRequest scbRequest = RequestTypeFactory.New<SaveClientBlobsRequest>(this.SessionId);

            // Get the old one, if it exists, otherwise start fresh

            ClientDataType clientData = this.RetrieveOneData(i_ID, i_BlobType, i_Name);
            // RetrieveOneData returns null for no match, several matches or a failed lookup, and
            // each of these cases creates a new record. Example: a second ULType save for a site
            // with one ULType record reuses that record's ClientDataId. If two such records
            // existed, a third would be created.
            if (clientData == null)
            {
                clientData = new ClientDataType();
                clientData.ClientDataId = System.Guid.NewGuid().ToString();
                clientData.EntityId = i_ID;
                clientData.EntityType = this.EntityTypeNames[(int)i_EntityType];
                if ((i_Name != null) && (i_Name.Length > 0))
                    clientData.Name = i_Name;
                else
                    clientData.Name = this.BlobType[(int)i_BlobType];
                clientData.Module = this.Modules[(int)i_Module];
                clientData.DataType = this.BlobType[(int)i_BlobType];
                clientData.MimeType = i_MimeType;
            }
            // The lookup above used i_Name, so a non-empty i_NewName renames the found record in
            // place; RenameWordList relies on this.
            if ((i_NewName != null) && (i_NewName.Length > 0))
                clientData.Name = i_NewName;
            // Version comes straight from the caller without a check, and Time uses DateTime.Now
            // on the local clock. The blob's contentType is the type name from BlobType, not the
            // MIME type, which is set only on a new record.
            clientData.Version = i_Version;
            clientData.Time = DateTime.Now;
            ClientBlobType clientBlob = new ClientBlobType();
            clientBlob.ClientData = clientData;
            ClientBlobTypeBlob blobData = new ClientBlobTypeBlob();
            blobData.contentType = this.BlobType[(int)i_BlobType];
            blobData.Value = i_BlobValue;
            clientBlob.Blob = blobData;

            ClientBlobType[] clientBlobs = { clientBlob };
            scbRequest.ClientBlobs = clientBlobs;

            // Only the save call is guarded here. Lookup errors are already swallowed inside
            // RetrieveOneData, so a failed lookup falls through to creating a new record.
            try
            {
                SaveClientBlobsResponse scbResponse = m_KWSProxy.SaveClientBlobs(scbRequest);
                if (IsValidResponse(scbResponse, scbRequest.RequestId))
                    ret = true;
            }
            catch (Exception ex)
            {
                ex.Data.Add("BlobType", i_BlobType.ToString());
                ex.Data.Add("ModuleIndex", i_Module);
                ex.Data.Add("EntityType", i_EntityType);
                ex.Data.Add("MimeType", i_MimeType);
                ex.Data.Add("UserID", i_ID);
                ex.Data.Add("Version", i_Version);
                ex.Data.Add("BlobCount", clientBlobs.Length);
                ex.Data.Add("SessionID", this.SessionId);
                Logger.LogException(ex, "KWSProxy.SaveClientBlob");
            }
            Logger.LogInfo("KWSProxy.SaveClientBlob end. Result: {0}", ret);
            return ret;
        }

        /// <summary>
        /// The shorter overloads pass empty strings down. An empty name makes the type name the
        /// record name for a new record, and an empty new name means no rename.
        /// </summary>
        private bool SaveClientBlob(string i_ID, EntityTypeIndex i_EntityType, ModuleIndex i_Module, BlobTypeIndex i_BlobType, byte[] i_BlobValue, string i_MimeType, int i_Version, string i_Name)
        {
            return this.SaveClientBlob(i_ID, i_EntityType, i_Module, i_BlobType, i_BlobValue, i_MimeType, i_Version, i_Name, "");
        }

        private bool SaveClientBlob(string i_ID, EntityTypeIndex i_EntityType, ModuleIndex i_Module, BlobTypeIndex i_BlobType, byte[] i_BlobValue, string i_MimeType, int i_Version)
        {
            return this.SaveClientBlob(i_ID, i_EntityType, i_Module, i_BlobType, i_BlobValue, i_MimeType, i_Version, "");
        }

        /// <summary>
        /// Library settings are stored against the SITE entity in the library module, always with
        /// version 1. The string is encoded by StringToBytes, and every reader here decodes with
        /// UnicodeEncoding to match.
        /// </summary>
        private bool SaveULClientBlob(string i_SiteID, BlobTypeIndex i_BlobType, string i_BlobValue, string i_MimeType)
        {
            return this.SaveClientBlob(i_SiteID, EntityTypeIndex.SITE, ModuleIndex.UNIVLIB, i_BlobType, this.StringToBytes(i_BlobValue), i_MimeType, 1);
        }

        /// <summary>
        /// User-preference blobs pair the USER entity with the preferences module. The overloads
        /// differ only in which name arguments they pass on.
        /// </summary>
        private bool SaveUPClientBlob(string i_UserID, BlobTypeIndex i_BlobType, byte[] i_BlobValue, string i_MimeType, int i_Version, string i_Name, string i_NewName)
        {
            return this.SaveClientBlob(i_UserID, EntityTypeIndex.USER, ModuleIndex.USERPREFS, i_BlobType, i_BlobValue, i_MimeType, i_Version, i_Name, i_NewName);
        }

        private bool SaveUPClientBlob(string i_UserID, BlobTypeIndex i_BlobType, byte[] i_BlobValue, string i_MimeType, int i_Version, string i_Name)
        {
            return this.SaveClientBlob(i_UserID, EntityTypeIndex.USER, ModuleIndex.USERPREFS, i_BlobType, i_BlobValue, i_MimeType, i_Version, i_Name);
        }

        private bool SaveUPClientBlob(string i_UserID, BlobTypeIndex i_BlobType, byte[] i_BlobValue, string i_MimeType, int i_Version)
        {
            return this.SaveClientBlob(i_UserID, EntityTypeIndex.USER, ModuleIndex.USERPREFS, i_BlobType, i_BlobValue, i_MimeType, i_Version);
        }

        /// <summary>
        /// Site-level preference blobs, used for toolbar sets, pair the SITE entity with the
        /// preferences module, unlike SaveULClientBlob, which uses the library module.
        /// </summary>
        private bool SaveSPClientBlob(string i_SiteID, BlobTypeIndex i_BlobType, byte[] i_BlobValue, string i_MimeType, int i_Version, string i_Name)
        {
            return this.SaveClientBlob(i_SiteID, EntityTypeIndex.SITE, ModuleIndex.USERPREFS, i_BlobType, i_BlobValue, i_MimeType, i_Version, i_Name);
        }

        /// <summary>
        /// UnicodeEncoding is little-endian UTF-16 and GetBytes writes no byte-order mark, so "2"
        /// becomes the two bytes 0x32 0x00. A null string makes GetBytes throw
        /// ArgumentNullException before SaveClientBlob's try block is reached, so the exception
        /// goes to the caller.
        /// </summary>
        private byte[] StringToBytes(string i_String)
        {
            System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();
            return encoding.GetBytes(i_String);
        }
 
        #endregion Backend Data/Blob Methods

        #endregion // 4.3.3 KWUserSettings:Table


        //// 4.3.4 urgency??? KWSidecarclient:Table
        #region 4.3.4 KWSidecarclient:Table
        #endregion // 4.3.4 KWSidecarclient:Table


        //// 4.3.5 KWDistricts:Table
        #region 4.3.5 KWDistricts:Table
        #endregion // 4.3.5 KWDistricts:Table


        //// 4.3.6 KWDiagnostics:Table urgency???
        #region 4.3.6 KWDiagnostics:Table
        #endregion // 4.3.6 KWDiagnostics:Table


        //// 4.3.7 KWHeartbeat:Table urgency???
        #region 4.3.7 KWHeartbeat:Table
        #endregion // 4.3.7 KWHeartbeat:Table


        //// 4.3.8 KWCampuses:Table
        #region 4.3.8 KWCampuses:Table

        public KWSCampus[] FindCampuses(List<string> i_CampusIDs, string i_DistrictID)
        {
            Logger.LogInfo("KWSProxy.FindCampuses start. CampusIDs: {0} DistrictID: {1}",
                            (i_CampusIDs == null) ? "null" : i_CampusIDs.Count.ToString(),
                            (i_DistrictID != null) ? i_DistrictID : "null");

            KWSCampus[] ret = null;
            FindCampusesRequest fcRequest = null;
            FindCampusesResponse fcResponse = null;
            try
            {
                // Follows the same filter rules as FindClasses: the campus list is sent only when
                // non-empty and the district only when IsValidId accepts it. The result is null on
                // failure or when no campuses come back.
                fcRequest = RequestTypeFactory.New<FindCampusesRequest>(this.SessionId);
                if ((i_CampusIDs != null) && (i_CampusIDs.Count > 0))
                    fcRequest.CampusIds = i_CampusIDs.ToArray();
                if (KWSUtilities.IsValidId(i_DistrictID))
                    fcRequest.DistrictId = i_DistrictID;

                fcResponse = m_KWSProxy.FindCampuses(fcRequest);
                if (IsValidResponse(fcResponse, fcRequest.RequestId))
                    if (fcResponse.Campuses != null)
                        ret = KWSConversionMethods.ToKWSCampusArray(fcResponse.Campuses);
            }
            catch (Exception ex)
            {
                ex.Data.Add("CampusIDs", (i_CampusIDs == null) ? "null" : i_CampusIDs.Count.ToString());
                ex.Data.Add("DistrictID", (i_DistrictID != null) ? i_DistrictID : "null");
                Logger.LogException(ex, "KWSProxy.FindCampuses");
            }
            Logger.LogInfo("KWSProxy.FindCampuses end. Campuses: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }
        #endregion // 4.3.8 KWCampuses:Table

    
        /// 4.3.9 KWAnswers:Table
        #region 4.3.9 KWAnswers:Table

        public KWSAnswer[] FindAnswers(List<string> i_StudentIDs,
                                        List<string> i_AnswerIDs,
                                        List<string> i_QuestionIDs,
                                        List<string> i_AssignmentIDs)
        {
            Logger.LogInfo("KWSProxy.FindAnswers start. StudentIDs: {0} AnswerIDs: {1} QuestionIDs: {2} AssignmentIDs: {3}",
                            (i_StudentIDs == null) ? "null" : i_StudentIDs.Count.ToString(),
                            (i_AnswerIDs == null) ? "null" : i_AnswerIDs.Count.ToString(),
                            (i_QuestionIDs == null) ? "null" : i_QuestionIDs.Count.ToString(),
                            (i_AssignmentIDs == null) ? "null" : i_AssignmentIDs.Count.ToString());

            KWSAnswer[] ret = null;
            FindAnswersRequest faRequest = null;
            FindAnswersResponse faResponse = null;

            try
            {
                // All four lists are optional and independent, and each is sent only when
                // non-empty. Four nulls therefore send a request with no filters, and the scope of
                // the result is left to the service.
                faRequest = RequestTypeFactory.New<FindAnswersRequest>(this.SessionId);
                if ((i_StudentIDs != null) && (i_StudentIDs.Count > 0))
                    faRequest.StudentIds = i_StudentIDs.ToArray();
                if ((i_AnswerIDs != null) && (i_AnswerIDs.Count > 0))
                    faRequest.AnswerIds = i_AnswerIDs.ToArray();
                if ((i_QuestionIDs != null) && (i_QuestionIDs.Count > 0))
                    faRequest.QuestionIds = i_QuestionIDs.ToArray();
                if ((i_AssignmentIDs != null) && (i_AssignmentIDs.Count > 0))
                    faRequest.AssignmentIds = i_AssignmentIDs.ToArray();

                faResponse = m_KWSProxy.FindAnswers(faRequest);
                if (IsValidResponse(faResponse, faRequest.RequestId))
                    if (faResponse.Answers != null)
                    ret = KWSConversionMethods.ToKWSAnswerArray(faResponse.Answers);

            }
            catch (Exception ex)
            {
                ex.Data.Add("StudentIDs", (i_StudentIDs == null) ? "null" : i_StudentIDs.Count.ToString());
                ex.Data.Add("AnswerIDs", (i_AnswerIDs == null) ? "null" : i_AnswerIDs.Count.ToString());
                ex.Data.Add("QuestionIDs", (i_QuestionIDs == null) ? "null" : i_QuestionIDs.Count.ToString());
                ex.Data.Add("AssignmentIDs", (i_AssignmentIDs == null) ? "null" : i_AssignmentIDs.Count.ToString());
                Logger.LogException(ex, "KWSProxy.FindAnswers");
            }
            Logger.LogInfo("KWSProxy.FindAnswers end. Answers: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }

        /// <summary>
        /// AnswerIndexes is a list on the client side but one string on the wire, joined by
        /// KWSUtilities.ArrayToString; a null list leaves the field unset. AnswerText and
        /// PercentCorrect are copied as they are.
        /// </summary>
        private AnswerType AnswerToAnswerType(KWSAnswer i_Answer)
        {
            AnswerType ret = new AnswerType();
            ret.AnswerId = i_Answer.AnswerID;
            ret.QuestionId = i_Answer.QuestionID;
            ret.AssignmentId = i_Answer.AssignmentID;
            if (i_Answer.AnswerIndexes != null)
                ret.AnswerIndexes = KWSUtilities.ArrayToString(i_Answer.AnswerIndexes.ToArray());
            ret.AnswerText = i_Answer.AnswerText;
            ret.PercentCorrect = i_Answer.PercentCorrect;

            return ret;
        }
        /// <summary>
        /// All answers go in one request. A null array throws at i_Answers.Length inside the try,
        /// so it is logged and false is returned. An empty array sends an empty batch.
        /// </summary>
        public bool SaveAnswers(KWSAnswer[] i_Answers)
        {
            Logger.LogInfo("KWSProxy.SaveAnswers start. Answers: {0}", (i_Answers != null) ? i_Answers.Length.ToString() : "null");
            bool ret = false;
            try
            {
                SaveAnswersRequest requestObject = RequestTypeFactory.New<SaveAnswersRequest>(this.SessionId);
                int count = i_Answers.Length;
                AnswerType[] answers = new AnswerType[count];
                for (int i = 0; i < count; i++)
                {
                    answers[i] = AnswerToAnswerType(i_Answers[i]);
                }
                requestObject.Answers = answers;
                SaveAnswersResponse responseValue = m_KWSProxy.SaveAnswers(requestObject);
                if (IsValidResponse(responseValue, requestObject.RequestId))
                    ret = true;
            }
            catch (Exception ex)
            {
                ex.Data.Add("Answers", (i_Answers != null) ? i_Answers.Length.ToString() : "null");
                Logger.LogException(ex, "KWSProxy.SaveAnswers");
            }
            Logger.LogInfo("KWSProxy.SaveAnswers end. Result: {0}", ret);
            return ret;
        }

        #endregion // 4.3.9 KWAnswers:Table

        //// 4.3.10 TBD KWExternalLink:Table
        #region 4.3.10 KWExternalLink:Table
        #endregion // 4.3.10 KWExternalLink:Table


        //// 4.3.11 KWUsers:Table
        #region 4.3.11 KWUsers:Table
        
        public KWSUser[] FindUsers(List<string> i_UserIDs,
                                    List<string> i_ClassIDs,
                                    List<string> i_CampusIDs,
                                    string i_DistrictID,
                                    bool i_TaskAuthorsOnly)
        {
            Logger.LogInfo("KWSProxy.FindUsers start. UserIDs: {0} ClassIDs: {1} CampusIDs: {2} DistrictID: {3}",
                            (i_UserIDs == null) ? "null" : i_UserIDs.Count.ToString(),
                            (i_ClassIDs == null) ? "null" : i_ClassIDs.Count.ToString(),
                            (i_CampusIDs == null) ? "null" : i_CampusIDs.Count.ToString(),
                            (i_DistrictID != null) ? i_DistrictID : "null");

            KWSUser[] ret = null;
            FindUsersRequest fuRequest = null;
            FindUsersResponse fuResponse = null;

            try
            {
                // TaskAuthorsOnly is always sent as given. The other filters follow the non-empty
                // and IsValidId rules used by the other Find methods.
                fuRequest = RequestTypeFactory.New<FindUsersRequest>(this.SessionId);
                if ((i_UserIDs != null) && (i_UserIDs.Count > 0))
                    fuRequest.UserIds = i_UserIDs.ToArray();
                if ((i_ClassIDs != null) && (i_ClassIDs.Count > 0))
                    fuRequest.ClassIds = i_ClassIDs.ToArray();
                if ((i_CampusIDs != null) && (i_CampusIDs.Count > 0))
                    fuRequest.CampusIds = i_CampusIDs.ToArray();
                if (KWSUtilities.IsValidId(i_DistrictID))
                    fuRequest.DistrictId = i_DistrictID;
                fuRequest.TaskAuthorsOnly = i_TaskAuthorsOnly; 

                fuResponse = m_KWSProxy.FindUsers(fuRequest);
                if (IsValidResponse(fuResponse, fuRequest.RequestId))
                    if (fuResponse.Users != null)
                        ret = KWSConversionMethods.ToKWSUserArray(fuResponse.Users);
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserIDs", (i_UserIDs == null) ? "null" : i_UserIDs.Count.ToString());
                ex.Data.Add("ClassIDs", (i_ClassIDs == null) ? "null" : i_ClassIDs.Count.ToString());
                ex.Data.Add("CampusIDs", (i_CampusIDs == null) ? "null" : i_CampusIDs.Count.ToString());
                ex.Data.Add("DistrictID", (i_DistrictID != null) ? i_DistrictID : "null");
                Logger.LogException(ex, "KWSProxy.FindUsers");
            }
            Logger.LogInfo("KWSProxy.FindUsers end. Users Found: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }
        #endregion // 4.3.11 KWUsers:Table


        //// 4.3.12 KWTagCache:Table
        #region 4.3.12 KWTagCache:Table
        public List<string> FindTags(string i_DistrictID,
                                        string i_CampusID,
                                        string i_TeacherID,
                                        bool i_InclDocuments,
                                        bool i_InclTasks,
                                        short i_MaxSize)
        {
            Logger.LogInfo("KWSProxy.FindTags start. DistrictID: {0} CampusID: {1} TeacherID: {2}",
                            (i_DistrictID != null) ? i_DistrictID : "null",
                            (i_CampusID != null) ? i_CampusID : "null",
                            (i_TeacherID != null) ? i_TeacherID : "null");

            List<string> ret = null;
            string tags = "";
            // The request is created before the try, so only the filter setup and the call are
            // guarded. IncludeDocuments and IncludeTasks are always sent with their Specified
            // flags set, so false is sent explicitly rather than left out. MaxSize passes through
            // unchecked.
            FindTagsRequest ftRequest = RequestTypeFactory.New<FindTagsRequest>(this.SessionId);

            try
            {
                if (KWSUtilities.IsValidId(i_DistrictID))
                    ftRequest.DistrictId = i_DistrictID;
                if (KWSUtilities.IsValidId(i_CampusID))
                    ftRequest.CampusId = i_CampusID;
                if (KWSUtilities.IsValidId(i_TeacherID))
                    ftRequest.TeacherId = i_TeacherID;
                ftRequest.IncludeDocuments = i_InclDocuments;
                ftRequest.IncludeDocumentsSpecified = true;
                ftRequest.IncludeTasks = i_InclTasks;
                ftRequest.IncludeTasksSpecified = true;
                ftRequest.MaxSize = i_MaxSize;

                FindTagsResponse ftResponse = m_KWSProxy.FindTags(ftRequest);
                if (IsValidResponse(ftResponse, ftRequest.RequestId))
                    if (! string.IsNullOrEmpty(ftResponse.Tags))
                        tags = ftResponse.Tags;
            }
            catch (Exception ex)
            {
                ex.Data.Add("DistrictID", (i_DistrictID != null) ? i_DistrictID : "null");
                ex.Data.Add("CampusID", (i_CampusID != null) ? i_CampusID : "null");
                ex.Data.Add("TeacherID", (i_TeacherID != null) ? i_TeacherID : "null");
                Logger.LogException(ex, "KWSProxy.FindAssignments");
            }
            // The reply is one space-separated string, split only if non-empty. No tags, an
            // invalid reply or an exception all give null rather than an empty list. Example:
            // "math science" yields ["math", "science"], while "a  b" with two spaces yields ["a",
            // "", "b"], because Split keeps empty entries.
            if (!string.IsNullOrEmpty(tags))
                ret = new List<string>(tags.Split(' '));
            Logger.LogInfo("KWSProxy.FindTags end. Tags: {0}", (ret != null) ? ret.Count.ToString() : "null");
            return(ret);
        }

        #endregion // 4.3.12 KWTagCache:Table


        /// 4.3.13 KWSync
        #region 4.3.13 KWSync
        #endregion // 4.3.13 KWSync


        /// 4.3.14 KWDocuments:Table
        #region 4.3.14 KWDocuments:Table
        
        public KWSDocInfo[] FindDocuments(List<string> i_DocIDs,
                                            string i_SearchTerm,
                                            List<string> i_Fields,
                                            List<string> i_Tags,
                                            bool i_ExactMatch,
                                            List<string> i_AuthorIDs,
                                            DateTime i_BeforeTime,
                                            DateTime i_AfterTime)
        {
            Logger.LogInfo("KWSProxy.FindDocuments start. DocIDs: {0} Fields: {1} Tags: {2} AuthorIDs: {3}",
                            (i_DocIDs == null) ? "null" : i_DocIDs.Count.ToString(),
                            (i_Fields == null) ? "null" : i_Fields.Count.ToString(),
                            (i_Tags == null) ? "null" : i_Tags.Count.ToString(),
                            (i_AuthorIDs == null) ? "null" : i_AuthorIDs.Count.ToString());

            KWSDocInfo[] ret = null;
            FindDocumentsRequest fdRequest = null;
            FindDocumentsResponse fdResponse = null;

            try
            {
                // Fields and tags are joined into single strings by ArrayToString, while document
                // and author ids go as arrays. ExactMatch is always marked specified, so false is
                // sent explicitly.
                fdRequest = RequestTypeFactory.New<FindDocumentsRequest>(this.SessionId);
                if ((i_DocIDs != null) && (i_DocIDs.Count > 0))
                    fdRequest.DocumentIds = i_DocIDs.ToArray();
                if (! string.IsNullOrEmpty(i_SearchTerm))
                    fdRequest.SearchTerm = i_SearchTerm;
                if ((i_Fields != null) && (i_Fields.Count > 0))
                    fdRequest.FieldsToInclude = KWSUtilities.ArrayToString(i_Fields.ToArray());
                if ((i_Tags != null) && (i_Tags.Count > 0))
                    fdRequest.Tags = KWSUtilities.ArrayToString(i_Tags.ToArray());
                fdRequest.ExactMatch = i_ExactMatch;
                fdRequest.ExactMatchSpecified = true;
                if ((i_AuthorIDs != null) && (i_AuthorIDs.Count > 0))
                    fdRequest.AuthorIds = i_AuthorIDs.ToArray();
                // The same MaxValue and MinValue markers as in FindAssignments decide whether a
                // modified-time bound is sent. Here the else branches also clear the Specified
                // flags explicitly.
                if (i_BeforeTime != DateTime.MaxValue)
                {
                    fdRequest.BeforeModifiedTime = i_BeforeTime;
                    fdRequest.BeforeModifiedTimeSpecified = true;
                }
                else
                    fdRequest.BeforeModifiedTimeSpecified = false;

                if (i_AfterTime != DateTime.MinValue)
                {
                    fdRequest.AfterModifiedTime = i_AfterTime;
                    fdRequest.AfterModifiedTimeSpecified = true;
                }
                else
                    fdRequest.AfterModifiedTimeSpecified = false;

                fdResponse = m_KWSProxy.FindDocuments(fdRequest);

                if (IsValidResponse(fdResponse, fdRequest.RequestId))
                    if (fdResponse.Documents != null)
                    {
                        // An empty Documents array gives null, the same as no array, so an empty
                        // result set comes back as null rather than as a zero-length array.
                        if (fdResponse.Documents.Length > 0)
                            ret = KWSConversionMethods.ToKWSDocInfoArray(fdResponse.Documents, fdResponse.DocumentHistories);
                    }
            }
            catch (Exception ex)
            {
                ex.Data.Add("DocIDs", (i_DocIDs == null) ? "null" : i_DocIDs.Count.ToString());
                ex.Data.Add("Fields", (i_Fields == null) ? "null" : i_Fields.Count.ToString());
                ex.Data.Add("Tags", (i_Tags == null) ? "null" : i_Tags.Count.ToString());
                ex.Data.Add("AuthorIDs", (i_AuthorIDs == null) ? "null" : i_AuthorIDs.Count.ToString());
                Logger.LogException(ex, "KWSProxy.FindDocuments");
            }
            Logger.LogInfo("KWSProxy.FindDocuments end. Docs: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }

        /// <summary>
        /// TotalPages is sent only when positive, so 0 or a negative count leaves the element out.
        /// StartingPageNo is always marked specified, including when it is 0. The Tags and
        /// WordsPerPage arrays are flattened to strings by ArrayToString.
        /// </summary>
        private DocumentType DocInfoToDocument(KWSDocInfo i_DocInfo)
        {
            DocumentType ret = new DocumentType();
            ret.DocumentId = i_DocInfo.DocumentID;
            ret.URL = i_DocInfo.URL;
            ret.Title = i_DocInfo.Title;
            ret.Description = i_DocInfo.Description;
            ret.Tags = KWSUtilities.ArrayToString(i_DocInfo.Tags);
            ret.Published = i_DocInfo.Published;
            if (i_DocInfo.TotalPages > 0)
            {
                ret.TotalPages = i_DocInfo.TotalPages;
                ret.TotalPagesSpecified = true;
            }
            ret.StartingPageNo = i_DocInfo.StartingPageNo;
            ret.StartingPageNoSpecified = true;
            ret.WordsPerPage = KWSUtilities.ArrayToString(i_DocInfo.WordsPerPage);

            return ret;
        }

        /// <summary>
        /// Unlike SaveAssignments, each document is saved with its own request, and the loop
        /// continues after an invalid reply while recording it in anyFailed. Example: with three
        /// documents where the second is rejected, all three are sent and false is returned. An
        /// exception stops the loop, including the one a null array raises at Length. Documents
        /// after the failing one are then not sent, while earlier ones stay saved. An empty array
        /// returns true without any call.
        /// </summary>
        public bool SaveDocuments(KWSDocInfo[] i_Documents)
        {
            Logger.LogInfo("KWSProxy.SaveDocuments start. Docs: {0}", (i_Documents != null) ? i_Documents.Length.ToString() : "null");
            bool anyFailed = false;
            try
            {
                for (int i = 0, count = i_Documents.Length; i < count; i++)
                {
                    SaveDocumentRequest sdRequest = RequestTypeFactory.New<SaveDocumentRequest>(this.SessionId);
                    sdRequest.Document = this.DocInfoToDocument(i_Documents[i]);
                    SaveDocumentResponse sdResponse = m_KWSProxy.SaveDocument(sdRequest);
                    if (!IsValidResponse(sdResponse, sdRequest.RequestId))
                        anyFailed = true;
                }
            }
            catch (Exception ex)
            {
                anyFailed = true;
                ex.Data.Add("Docs", (i_Documents != null) ? i_Documents.Length.ToString() : "null");
                Logger.LogException(ex, "KWSProxy.SaveDocuments");
            }
            Logger.LogInfo("KWSProxy.SaveDocuments end. anyFailed: {0}", anyFailed);
            return(! anyFailed);
        }

        /// <summary>
        /// Single-document form; it runs through the same per-document loop as SaveDocuments.
        /// </summary>
        public bool SaveDocument(KWSDocInfo i_Document)
        {
            KWSDocInfo[] docs = new KWSDocInfo[] { i_Document };
            return this.SaveDocuments(docs);
        }

        #endregion // 4.3.14 KWDocuments:Table
        

        //// 4.3.15 KWTasks:Table
        #region 4.3.15 KWTasks:Table

        public KWSTask[] FindTasks(List<string> i_TaskIDs,
                                    string i_SearchTerm,
                                    List<string> i_Fields,
                                    bool i_ExactMatch,
                                    List<string> i_Tags,
                                    string i_AuthorID,
                                    List<string> i_ClassIDs,
                                    string i_CampusID,
                                    string i_DistrictID)
        {
            Logger.LogInfo("KWSProxy.FindTasks start. TaskIDs: {0} SearchTerm: {1} Fields: {2} ExactMatch: {3} Tags: {4} AuthorID: {5} ClassIDs: {6} CampusID: {7} DistrictID: {8}",
                            (i_TaskIDs == null) ? "null" : i_TaskIDs.Count.ToString(),
                            (i_SearchTerm != null) ? i_SearchTerm : "null",
                            (i_Fields == null) ? "null" : i_Fields.Count.ToString(),
                            i_ExactMatch,
                            (i_Tags == null) ? "null" : i_Tags.Count.ToString(),
                            (i_AuthorID != null) ? i_AuthorID : "null",
                            (i_ClassIDs == null) ? "null" : i_ClassIDs.Count.ToString(),
                            (i_CampusID != null) ? i_CampusID : "null",
                            (i_DistrictID != null) ? i_DistrictID : "null");

            KWSTask[] ret = null;
            FindTasksRequest ftRequest = null;
            FindTasksResponse ftResponse = null;

            try
            {
                ftRequest = RequestTypeFactory.New<FindTasksRequest>(this.SessionId);
                if ((i_TaskIDs != null) && (i_TaskIDs.Count > 0))
                    ftRequest.TaskIds = i_TaskIDs.ToArray();
                if (! string.IsNullOrEmpty(i_SearchTerm))
                    ftRequest.SearchTerm = i_SearchTerm;
                if ((i_Fields != null) && (i_Fields.Count > 0))
                    ftRequest.FieldsToInclude = KWSUtilities.ArrayToString(i_Fields.ToArray());
                if ((i_Tags != null) && (i_Tags.Count > 0))
                    ftRequest.Tags = KWSUtilities.ArrayToString(i_Tags.ToArray());
                ftRequest.ExactMatch = i_ExactMatch;
                ftRequest.ExactMatchSpecified = true;
                if (KWSUtilities.IsValidId(i_AuthorID))
                    ftRequest.AuthorId = i_AuthorID;
                // Class ids are sent whenever the list is non-null, so an empty list produces an
                // empty ClassIds array. TaskIds and Tags, by contrast, are dropped when empty.
                if (i_ClassIDs != null)
                    ftRequest.ClassIds = i_ClassIDs.ToArray();
                if (KWSUtilities.IsValidId(i_CampusID))
                    ftRequest.CampusId = i_CampusID;
                if (KWSUtilities.IsValidId(i_DistrictID))
                    ftRequest.DistrictId = i_DistrictID;

                ftResponse = m_KWSProxy.FindTasks(ftRequest);
                if (IsValidResponse(ftResponse, ftRequest.RequestId))
                    if (ftResponse.Tasks != null)
                    {
                        // As in FindDocuments, an empty Tasks array gives null. TaskHistories goes
                        // to the converter together with the tasks.
                        if (ftResponse.Tasks.Length > 0)
                            ret = KWSConversionMethods.ToKWSTaskArray(ftResponse.Tasks, ftResponse.TaskHistories);
                    }

            }
            catch (Exception ex)
            {
                ex.Data.Add("TaskIDs", (i_TaskIDs == null) ? "null" : i_TaskIDs.Count.ToString() );
                ex.Data.Add("Tags", (i_Tags == null) ? "null" : i_Tags.Count.ToString());
                ex.Data.Add("AuthorID", (i_AuthorID != null) ? i_AuthorID : "null");
                ex.Data.Add("CampusID", (i_CampusID != null) ? i_CampusID : "null");
                ex.Data.Add("DistrictID", (i_DistrictID != null) ? i_DistrictID : "null");
                Logger.LogException(ex, "KWSProxy.FindTasks");
            }
            Logger.LogInfo("KWSProxy.FindTasks end. Tasks: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }

        /// <summary>
        /// Tags is flattened by ArrayToString, and QuestionMapId is set only when IsValidId accepts
        /// it. DocumentIDs, ExpectedResponseType and State are assigned straight across.
        /// </summary>
        private TaskType TaskToTaskType(KWSTask i_Task)
        {
            TaskType ret = new TaskType();
            ret.TaskId = i_Task.TaskID;
            ret.Title = i_Task.Title;
            ret.Description = i_Task.Description;
            ret.Tags = KWSUtilities.ArrayToString(i_Task.Tags);
            ret.DocumentIds = i_Task.DocumentIDs;
            if (KWSUtilities.IsValidId(i_Task.QuestionMapID))
                ret.QuestionMapId = i_Task.QuestionMapID;
            ret.ExpectedResponseType = i_Task.ExpectedResponseType;
            ret.State = i_Task.State;
            return ret;
        }

        /// <summary>
        /// Follows the same per-item pattern as SaveDocuments: one SaveTask request per task,
        /// continuing after invalid replies and stopping at the first exception. It returns true
        /// when no request failed, and an empty array returns true without any call.
        /// </summary>
        public bool SaveTasks(KWSTask[] i_Tasks)
        {
            Logger.LogInfo("KWSProxy.SaveTasks start. Tasks: {0}", (i_Tasks != null) ? i_Tasks.Length.ToString() : "null");
            bool anyFailed = false;
            try
            {
                for (int i = 0, count = i_Tasks.Length; i < count; i++)
                {
                    SaveTaskRequest stRequest = RequestTypeFactory.New<SaveTaskRequest>(this.SessionId);
                    stRequest.Task = this.TaskToTaskType(i_Tasks[i]);
                    SaveTaskResponse stResponse = m_KWSProxy.SaveTask(stRequest);
                    if (!IsValidResponse(stResponse, stRequest.RequestId))
                        anyFailed = true;
                }
            }
            catch (Exception ex)
            {
                anyFailed = true;
                ex.Data.Add("Tasks", (i_Tasks != null) ? i_Tasks.Length.ToString() : "null");
                Logger.LogException(ex, "KWSProxy.SaveTasks");
            }
            Logger.LogInfo("KWSProxy.SaveTasks end. AnyFailed: {0}", anyFailed);
            return (!anyFailed);
        }

        public bool SaveTask(KWSTask i_Task)
        {
            KWSTask[] tasks = new KWSTask[] { i_Task };
            return this.SaveTasks(tasks);
        }

        /// <summary>
        /// The task id is sent without an IsValidId check. The request is built before the try, so
        /// only the call and the reply check are guarded.
        /// </summary>
        public bool DeleteTask(string i_TaskID)
        {
            Logger.LogInfo("KWSProxy.DeleteTask start. TaskID: {0}", i_TaskID);

            bool ret = false;
            DeleteTaskRequest dtRequest = RequestTypeFactory.New<DeleteTaskRequest>(this.SessionId);
            dtRequest.TaskId = i_TaskID;
            try
            {
                DeleteTaskResponse dtResponse = m_KWSProxy.DeleteTask(dtRequest);
                if (IsValidResponse(dtResponse, dtRequest.RequestId))
                    ret = true;
            }
            catch (Exception ex)
            {
                ex.Data.Add("TaskID", i_TaskID);
                Logger.LogException(ex, "KWSProxy.DeleteTask");
            }
            Logger.LogInfo("KWSProxy.DeleteTask end. Success: {0}", ret);
            return ret;
        }

        #endregion // 4.3.15 KWTasks:Table


        //// 4.4 Universal Library
        #region 4.4 Universal Library

        public string ReadLocation(string i_SiteID)
        {
            Logger.LogInfo("KWSProxy.ReadLocation start. SiteID: {0}", i_SiteID);

            // Returns the stored LAN location only when the site's library type reads as LAN. For
            // any other type, or when no single LANProperties blob exists, the result is the empty
            // string. The blob is decoded as UTF-16, matching how SetLocation stored it. Each of
            // the two lookups costs two round trips.
            string ret = "";
            if (this.ReadUniversalLib(i_SiteID) == (short)KWSUniversalLibraryType.LAN)
            {
                Logger.LogInfo("KWSProxy.ReadLocation - get LAN Storage location");
                ClientBlobType blob = this.RetrieveOneBlob(i_SiteID, BlobTypeIndex.LANPROPERTIES);
                if (blob != null)
                {
                    byte[] bytes = blob.Blob.Value;
                    System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();
                    ret = encoding.GetString(bytes);
                }
            }
            Logger.LogInfo("KWSProxy.ReadLocation end. SiteID: {0} Result: {1}", i_SiteID, ret);
            return ret;
        }

        /// <summary>
        /// Reads the site's single ULType blob as UTF-16 text and parses it as a short. A missing
        /// blob, including several blobs or a failed lookup, leaves -1. Text that does not parse
        /// becomes NOT_SET. A number outside NOT_SET..LAN, compared by numeric value, also becomes
        /// NOT_SET. Example: a blob holding "abc" returns NOT_SET, while an absent blob returns -1.
        /// </summary>
        public short ReadUniversalLib(string i_SiteID)
        {
            Logger.LogInfo("KWSProxy.ReadUniversalLib start. SiteID: {0}", i_SiteID);

            short ret = -1;  // -1 is used in the UL code to indicate an error... keeping that
            ClientBlobType blob = this.RetrieveOneBlob(i_SiteID, BlobTypeIndex.ULTYPE);
            if (blob != null)
            {
                byte[] value = blob.Blob.Value;
                System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();
                string asString = encoding.GetString(value);
                if (!Int16.TryParse(asString, out ret))
                {
                    ret = (short)KWSUniversalLibraryType.NOT_SET;
                    Logger.LogWarning("KWSProxy.ReadUniversalLib end. SiteID: {0} - Conversion Failed - Result: {1} [{2}]", i_SiteID, ret, (KWSClasses.KWSUniversalLibraryType)ret);
                }
                else if ((ret >= (short)KWSUniversalLibraryType.NOT_SET) && (ret <= (short)KWSUniversalLibraryType.LAN)) // valid enum range
                {
                    Logger.LogInfo("KWSProxy.ReadUniversalLib end. SiteID: {0} Result: {1} [{2}]", i_SiteID, ret, (KWSClasses.KWSUniversalLibraryType)ret);
                }
                else
                {
                    Logger.LogWarning("KWSProxy.ReadUniversalLib - Unrecognized Lib Type ({1})", i_SiteID, ret);
                    ret = (short)KWSUniversalLibraryType.NOT_SET;
                    Logger.LogWarning("KWSProxy.ReadUniversalLib end. SiteID: {0} Result: {1} [{2}]", i_SiteID, ret, (KWSClasses.KWSUniversalLibraryType)ret);

                }
            }
            else
                Logger.LogInfo("KWSProxy.ReadUniversalLib end. SiteID: {0} - No UL Type data - Result: {1}", i_SiteID, ret);
            return ret;
        }

        /// <summary>
        /// Stores the enum's numeric value as decimal text, so a member whose value is 2 is saved
        /// as "2" and then encoded as UTF-16. ReadUniversalLib reverses this with Int16.TryParse.
        /// Each save reuses the site's single ULType record when exactly one exists.
        /// </summary>
        public bool SetUniversalLib(string i_SiteID, KWSUniversalLibraryType i_ULType)
        {
            short data = (short)i_ULType;
            string value = data.ToString();
            string mimeType = "text/plain";

            return this.SaveULClientBlob(i_SiteID, BlobTypeIndex.ULTYPE, value, mimeType);
        }

        /// <summary>
        /// The order of steps matters: the library type is switched to NET first, and the storage
        /// XML is saved only if that succeeds. If the type save succeeds but the XML save fails,
        /// the site reads as NET while the A3Properties blob still holds its earlier content or is
        /// absent.
        /// </summary>
        public bool SetNetProperties(string i_SiteID, string i_BucketName, string i_AccessKey, string i_SecretKey)
        {
            bool ret = false;

            string value = this.PrepareA3KeyStorage(i_BucketName, i_AccessKey, i_SecretKey);
            string mimeType = "text/xml";
            bool success = this.SetUniversalLib(i_SiteID, KWSUniversalLibraryType.NET);
            if (success)
                ret = this.SaveULClientBlob(i_SiteID, BlobTypeIndex.A3PROPERTIES, value, mimeType);

            return ret;
        }

        /// <summary>
        /// If no single A3Properties blob is found, the method reports success without a call.
        /// Otherwise it re-saves the retrieved record and blob with Version -1, the value the
        /// Delete methods also send. After a valid reply it resets the library type to NOT_SET and
        /// ignores the result of that second save. There is no try/catch here, so a service
        /// exception reaches the caller.
        /// </summary>
        public bool RemoveNetProperties(string i_SiteID)
        {
            bool ret = false;
            ClientBlobType blob = this.RetrieveOneBlob(i_SiteID, BlobTypeIndex.A3PROPERTIES);
            if (blob == null)
                return true;
            blob.ClientData.Version = -1;
            SaveClientBlobsRequest requestObject = RequestTypeFactory.New<SaveClientBlobsRequest>(this.SessionId);
            ClientBlobType[] blobs = { blob };
            requestObject.ClientBlobs = blobs;
            SaveClientBlobsResponse responseValue = m_KWSProxy.SaveClientBlobs(requestObject);
            if (this.IsValidResponse(responseValue, requestObject.RequestId))
            {
                this.SetUniversalLib(i_SiteID, KWSUniversalLibraryType.NOT_SET);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Each of these three readers fetches and parses the whole properties blob through
        /// ReadA3Prop, so reading all three repeats the type check and blob lookup three times.
        /// </summary>
        public string ReadBucketName(string i_SiteID)
        {
            return this.ReadA3Prop(i_SiteID, A3PropIndex.BUCKETNAME);
        }

        public string ReadAccessKey(string i_SiteID)
        {
            return this.ReadA3Prop(i_SiteID, A3PropIndex.ACCESSKEY);
        }

        public string ReadSecretKey(string i_SiteID)
        {
            return this.ReadA3Prop(i_SiteID, A3PropIndex.SECRETKEY);
        }

        // LAN Prop Impl

        public bool SetLocation(string i_SiteID, string i_Location)
        {
            // Mirrors SetNetProperties: the library type is switched to LAN first, and the
            // location string is saved as a UTF-16 text blob only if that succeeds.
            bool ret = false;

            string mimeType = "text/plain";
            bool success = this.SetUniversalLib(i_SiteID, KWSUniversalLibraryType.LAN);
            if (success)
                ret = this.SaveULClientBlob(i_SiteID, BlobTypeIndex.LANPROPERTIES, i_Location, mimeType);

            return ret;
        }

        /// <summary>
        /// Applies the same steps as RemoveNetProperties to the LANProperties blob. A missing blob
        /// counts as success, and exceptions are not caught here.
        /// </summary>
        public bool RemoveLocation(string i_SiteID)
        {
            bool ret = false;
            ClientBlobType blob = this.RetrieveOneBlob(i_SiteID, BlobTypeIndex.LANPROPERTIES);
            if (blob == null)
                return true;
            blob.ClientData.Version = -1;
            SaveClientBlobsRequest requestObject = RequestTypeFactory.New<SaveClientBlobsRequest>(this.SessionId);
            ClientBlobType[] blobs = { blob };
            requestObject.ClientBlobs = blobs;
            SaveClientBlobsResponse responseValue = m_KWSProxy.SaveClientBlobs(requestObject);
            if (this.IsValidResponse(responseValue, requestObject.RequestId))
            {
                this.SetUniversalLib(i_SiteID, KWSUniversalLibraryType.NOT_SET);
                ret = true;
            }
            return ret;
        }

        // Private to Proxy

        private string PrepareA3KeyStorage(string i_BucketName, string i_AccessKey, string i_SecretKey)
        {
            // Builds one element named after the A3Properties type with bucketName, accessKey and
            // secretKey attributes, such as <A3Properties bucketName="b" accessKey="a"
            // secretKey="s"/>, and XmlWriter escapes the attribute values. Any exception returns
            // the empty string, which SetNetProperties would then save as the blob.
            string ret = "";
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.Encoding = System.Text.Encoding.Unicode;
                System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sb, settings);
                writer.WriteStartElement(this.BlobType[(int)BlobTypeIndex.A3PROPERTIES]); // "A3Properties"
                writer.WriteAttributeString(this.A3PropNames[(int)A3PropIndex.BUCKETNAME], i_BucketName);
                writer.WriteAttributeString(this.A3PropNames[(int)A3PropIndex.ACCESSKEY], i_AccessKey);
                writer.WriteAttributeString(this.A3PropNames[(int)A3PropIndex.SECRETKEY], i_SecretKey);
                writer.WriteEndElement();
                writer.Close();
                ret = sb.ToString();
            }
            catch (Exception ex)
            {
                ex.Data.Add("BucketName", i_BucketName);
                ex.Data.Add("AccessKey", i_AccessKey);
                Logger.LogException("KWSProxy.PrepareA3KeyStorage Error", ex);
            }
            return ret;
        }

        /// <summary>
        /// Scans forward to the first element named A3Properties and reads one attribute. A missing
        /// element leaves the empty string. A missing attribute makes GetAttribute return null, so
        /// callers can receive null as well as "". Malformed XML throws inside the try and also
        /// gives "".
        /// </summary>
        private string GetA3KeyStorageProp(string i_A3StorageXML, A3PropIndex i_Prop)
        {
            string ret = "";
            try
            {
                System.IO.StringReader sr = new StringReader(i_A3StorageXML);
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create(sr);
                bool foundIt = reader.ReadToFollowing(this.BlobType[(int)BlobTypeIndex.A3PROPERTIES]); // "A3Properties"
                if (foundIt)
                    ret = reader.GetAttribute(this.A3PropNames[(int)i_Prop]);
            }
            catch (Exception ex)
            {
                ex.Data.Add("A3PropIndex", i_Prop.ToString());
                Logger.LogException("KWSProxy.GetA3KeyStorageProp Error", ex);
            }
            return ret;
        }

        /// <summary>
        /// Storage properties are read only while the site's library type is NET. For any other
        /// type, or with no single blob, the result is the empty string.
        /// </summary>
        private string ReadA3Prop(string i_SiteID, A3PropIndex i_A3Prop)
        {
            string ret = "";
            if (this.ReadUniversalLib(i_SiteID) == (short)KWSUniversalLibraryType.NET)
            {
                ClientBlobType blob = RetrieveOneBlob(i_SiteID, BlobTypeIndex.A3PROPERTIES);
                if (blob != null)
                {
                    byte[] bytes = blob.Blob.Value;
                    System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();
                    string a3props = encoding.GetString(bytes);
                    ret = this.GetA3KeyStorageProp(a3props, i_A3Prop);
                }
            }
            return ret;
        }

        #endregion // 4.4 Universal Library


        //// 4.5 User Preferences
        #region 4.5 User Preferences

        public bool UpdatePreferences(string i_UserID, string i_PreferencesFileName)
        {
            Logger.LogInfo("KWSProxy.UpdatePreferences start. UserID: {0} File: {1}", i_UserID, i_PreferencesFileName);

            bool ret = false;

            try
            {
                // The next version is the stored version plus one. ReadVersionNumber returns 0
                // both when no record is found and when the lookup fails, so either case saves
                // version 1, while a stored version 4 is saved as 5. If File.ReadAllBytes throws
                // on a missing or unreadable file, the catch returns false and nothing is written.
                int newVersion = this.ReadPreferencesVersionNumber(i_UserID);
                newVersion++;

                byte[] blobValue = File.ReadAllBytes(i_PreferencesFileName);

                ret = this.SaveUPClientBlob(i_UserID, BlobTypeIndex.PREFERENCES, blobValue, "text/plain", newVersion);
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserID", i_UserID);
                ex.Data.Add("PreferencesFileName", i_PreferencesFileName);
                ex.Data.Add("SessionID", this.SessionId);
                Logger.LogException("KWSProxy.UpdatePreferences error", ex);
            }
            Logger.LogInfo("KWSProxy.UpdatePreferences end. UserID: {0} File: {1} Success: {2}", i_UserID, i_PreferencesFileName, ret);
            return ret;
        }

        /// <summary>
        /// Returns the names of all WORDLIST records for the id; ReadWordList fetches the contents
        /// of one list.
        /// </summary>
        public List<string> ReadWordLists(string i_UserID)
        {
            return this.ReadTypedLists(i_UserID, BlobTypeIndex.WORDLIST);
        }

        public int ReadWordListVersionNumber(string i_UserID, string i_WordList)
        {
            return this.ReadVersionNumber(i_UserID, BlobTypeIndex.WORDLIST, i_WordList);
        }

        /// <summary>
        /// Writes the named list to i_WordListFileName; ReadContent decides what happens for an
        /// empty or missing blob.
        /// </summary>
        public bool ReadWordList(string i_UserID, string i_WordList, string i_WordListFileName)
        {
            return this.ReadContent(i_UserID, BlobTypeIndex.WORDLIST, i_WordListFileName, i_WordList);
        }
        
        public bool UpdateWordList(string i_UserID, string i_WordListFileName)
        {
            Logger.LogInfo("KWSProxy.UpdateWordList start. UserID: {0} File: {1}", i_UserID, i_WordListFileName);
            bool ret = false;
            try
            {
                // The record name comes from the file path through
                // ProxyUtilities.BlobNameFromPath. An update finds the existing record only if
                // that call yields the name the list was created under; otherwise SaveClientBlob
                // creates a new record.
                string wordListName = ProxyUtilities.BlobNameFromPath(i_WordListFileName);
                int newVersion = this.ReadWordListVersionNumber(i_UserID, wordListName);
                newVersion++;
                byte[] blobValue = File.ReadAllBytes(i_WordListFileName);
                ret = this.SaveUPClientBlob(i_UserID, BlobTypeIndex.WORDLIST, blobValue, "text/plain", newVersion, wordListName);
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserID", i_UserID);
                ex.Data.Add("WordListFileName", i_WordListFileName);
                ex.Data.Add("SessionID", this.SessionId);
                Logger.LogException("KWSProxy.UpdateWordList error", ex);
            }
            Logger.LogInfo("KWSProxy.UpdateWordList end. UserID: {0} File: {1} Success: {2}", i_UserID, i_WordListFileName, ret);
            return ret;
        }

        /// <summary>
        /// Creates the list only when ReadWordListVersionNumber is zero or negative. Zero means no
        /// single record matched or the lookup failed; a negative value comes from a matched record
        /// with a negative version. When the list already exists with a positive version, nothing
        /// is written and false is returned, so false does not by itself mean an error.
        /// </summary>
        public bool CreateWordList(string i_UserID, string i_WordListFileName)
        {
            Logger.LogInfo("KWSProxy.CreateWordList start. UserID: {0} File: {1}", i_UserID, i_WordListFileName);
            bool ret = false;
            try
            {
                string wordListName = ProxyUtilities.BlobNameFromPath(i_WordListFileName);
                int newVersion = this.ReadWordListVersionNumber(i_UserID, wordListName);
                if (newVersion <= 0)
                {
                    byte[] blobValue = File.ReadAllBytes(i_WordListFileName);
                    ret = this.SaveUPClientBlob(i_UserID, BlobTypeIndex.WORDLIST, blobValue, "text/plain", 1, wordListName);
                }
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserID", i_UserID);
                ex.Data.Add("WordListFileName", i_WordListFileName);
                Logger.LogException("KWSProxy.CreateWordList error", ex);
            }
            Logger.LogInfo("KWSProxy.CreateWordList end. UserID: {0} File: {1} Success: {2}", i_UserID, i_WordListFileName, ret);
            return ret;
        }

        /// <summary>
        /// Deletes by saving an empty blob with version -1 under the list's name. If no single
        /// record by that name is found, SaveClientBlob creates a new record with version -1
        /// instead.
        /// </summary>
        public bool DeleteWordList(string i_UserID, string i_WordListName)
        {
            Logger.LogInfo("KWSProxy.DeleteWordList start. UserID: {0} Name: {1}", i_UserID, i_WordListName);
            bool ret = false;
            try
            {
                byte[] blobValue = new byte[0];
                ret = this.SaveUPClientBlob(i_UserID, BlobTypeIndex.WORDLIST, blobValue, "text/plain", -1, i_WordListName);
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserID", i_UserID);
                ex.Data.Add("WordListName", i_WordListName);
                Logger.LogException("KWSProxy.DeleteWordList error", ex);
            }
            Logger.LogInfo("KWSProxy.DeleteWordList end. UserID: {0} Name: {1} Success: {2}", i_UserID, i_WordListName, ret);
            return ret;
        }

        /// <summary>
        /// Fetches the blob under the old name and saves it back with its own version and the new
        /// name. SaveClientBlob then finds the record by the old name and renames it in place
        /// without raising the version. If the old list is not found, data is null and the
        /// dereference throws inside the try, so false is returned.
        /// </summary>
        public bool RenameWordList(string i_UserID, string i_OldWordListName, string i_NewWordListName)
        {
            Logger.LogInfo("KWSProxy.RenameWordList start. UserID: {0} OldName: {1} NewName: {2}", i_UserID, i_OldWordListName, i_NewWordListName);
            bool ret = false;
            try
            {
                ClientBlobType data = this.RetrieveOneBlob(i_UserID, BlobTypeIndex.WORDLIST, i_OldWordListName);
                ret = this.SaveUPClientBlob(i_UserID, BlobTypeIndex.WORDLIST, data.Blob.Value, "text/plain", data.ClientData.Version, i_OldWordListName, i_NewWordListName);
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserID", i_UserID);
                ex.Data.Add("OldWordListName", i_OldWordListName);
                ex.Data.Add("NewWordListName", i_NewWordListName);
                Logger.LogException("KWSProxy.RenameWordList error", ex);
            }
            Logger.LogInfo("KWSProxy.RenameWordList end. UserID: {0} OldName: {1} NewName: {2} Success: {3}", i_UserID, i_OldWordListName, i_NewWordListName, ret);
            return ret;
        }

        /// <summary>
        /// OCR corrections are one unnamed record per user, so the lookup uses the empty name and
        /// matches any OCRCorrections record for the id.
        /// </summary>
        public int ReadOCRCorrectionsVersionNumber(string i_UserID)
        {
            return this.ReadVersionNumber(i_UserID, BlobTypeIndex.OCRCORRECTIONS);
        }

        public bool ReadOCRCorrections(string i_UserID, string i_OCRCorrectionsFileName)
        {
            return this.ReadContent(i_UserID, BlobTypeIndex.OCRCORRECTIONS, i_OCRCorrectionsFileName);
        }

        public bool UpdateOCRCorrections(string i_UserID, string i_OCRCorrectionsFileName)
        {
            Logger.LogInfo("KWSProxy.UpdateOCRCorrections start. UserID: {0} File: {1}", i_UserID, i_OCRCorrectionsFileName);

            bool ret = false;

            try
            {
                // Uses the same versioning as UpdatePreferences, but tags the blob as binary. The
                // MIME type takes effect only when the record is first created.
                int newVersion = this.ReadOCRCorrectionsVersionNumber(i_UserID);
                newVersion++;
                byte[] blobValue = File.ReadAllBytes(i_OCRCorrectionsFileName);
                ret = this.SaveUPClientBlob(i_UserID, BlobTypeIndex.OCRCORRECTIONS, blobValue, "application/octet-stream", newVersion);
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserID", i_UserID);
                ex.Data.Add("OCRCorrectionsFileName", i_OCRCorrectionsFileName);
                ex.Data.Add("SessionID", this.SessionId);
                Logger.LogException("KWSProxy.UpdateOCRCorrections Error", ex);
            }
            Logger.LogInfo("KWSProxy.UpdateOCRCorrections end. UserID: {0} File: {1} Success: {2}", i_UserID, i_OCRCorrectionsFileName, ret);
            return ret;
        }

        /// <summary>
        /// Voice engines are listed as the names of the user's PRONUNCIATIONS records, and each
        /// engine's pronunciations are one named blob.
        /// </summary>
        public List<string> ReadVoiceEngines(string i_UserID)
        {
            return this.ReadTypedLists(i_UserID, BlobTypeIndex.PRONUNCIATIONS);
        }

        public int ReadVoiceEngineVersionNumber(string i_UserID, string i_VoiceEngineName)
        {
            return this.ReadVersionNumber(i_UserID, BlobTypeIndex.PRONUNCIATIONS, i_VoiceEngineName);
        }

        public bool ReadPronunciations(string i_UserID, string i_VoiceEngineName, string i_VoiceEngineFileName)
        {
            return this.ReadContent(i_UserID, BlobTypeIndex.PRONUNCIATIONS, i_VoiceEngineFileName, i_VoiceEngineName);
        }

        public bool UpdatePronunciations(string i_UserID, string i_PronunciationsFileName)
        {
            Logger.LogInfo("KWSProxy.UpdatePronunciations start. UserID: {0} File: {1}", i_UserID, i_PronunciationsFileName);

            bool ret = false;
            try
            {
                // The engine name comes from the file path, and the new version is that named
                // record's version plus one, which is 1 when none is found.
                string voiceEngineName = ProxyUtilities.BlobNameFromPath(i_PronunciationsFileName);
                int newVersion = this.ReadVoiceEngineVersionNumber(i_UserID, voiceEngineName);
                newVersion++;
                byte[] blobValue = File.ReadAllBytes(i_PronunciationsFileName);

                ret = this.SaveUPClientBlob(i_UserID, BlobTypeIndex.PRONUNCIATIONS, blobValue, "application/octet-stream", newVersion, voiceEngineName);
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserID", i_UserID);
                ex.Data.Add("PronunciationsFileName", i_PronunciationsFileName);
                ex.Data.Add("SessionID", this.SessionId);
                Logger.LogException("KWSProxy.UpdatePronunciations error", ex);
            }
            Logger.LogInfo("KWSProxy.UpdatePronunciations start. UserID: {0} File: {1} Success: {2}", i_UserID, i_PronunciationsFileName, ret);
            return ret;
        }

        /// <summary>
        /// Toolbar sets are looked up by a site id, passed through the same helpers used for user
        /// ids.
        /// </summary>
        public List<string> ReadToolbarSets(string i_SiteID)
        {
            return this.ReadTypedLists(i_SiteID, BlobTypeIndex.TOOLBARSETS);
        }

        public bool ReadToolbarSet(string i_SiteID, string i_ToolbarSetName, string i_ToolbarSetFileName)
        {
            return this.ReadContent(i_SiteID, BlobTypeIndex.TOOLBARSETS, i_ToolbarSetFileName, i_ToolbarSetName);
        }

        public bool CreateToolbarSet(string i_SiteID, string i_ToolbarSetName, string i_ToolbarSetFileName)
        {
            Logger.LogInfo("KWSProxy.CreateToolbarSet start. SiteID: {0} Name: {1} File: {2}", i_SiteID, i_ToolbarSetName, i_ToolbarSetFileName);
            bool ret = false;
            try
            {
                // A set is created only when RetrieveOneData finds no single record with that
                // name. That lookup also returns null for several matches or a failed call, so
                // those cases also go on to create a record. New sets start at version 1 under the
                // SITE entity in the preferences module.
                bool dataDoesntExist = (this.RetrieveOneData(i_SiteID, BlobTypeIndex.TOOLBARSETS, i_ToolbarSetName) == null);
                if (dataDoesntExist)
                {
                    byte[] blobValue = File.ReadAllBytes(i_ToolbarSetFileName);
                    ret = this.SaveSPClientBlob(i_SiteID, BlobTypeIndex.TOOLBARSETS, blobValue, "text/plain", 1, i_ToolbarSetName);
                }
            }
            catch (Exception ex)
            {
                ex.Data.Add("SiteID", i_SiteID);
                ex.Data.Add("ToolbarSetName", i_ToolbarSetName);
                ex.Data.Add("ToolbarSetFileName", i_ToolbarSetFileName);
                ex.Data.Add("SessionID", this.SessionId);
                Logger.LogException("KWSProxy.CreateToolbarSet error", ex);
            }
            Logger.LogInfo("KWSProxy.CreateToolbarSet end. SiteID: {0} Name: {1} File: {2} Success: {3}", i_SiteID, i_ToolbarSetName, i_ToolbarSetFileName, ret);
            return ret;
        }

        /// <summary>
        /// Uses the same scheme as DeleteWordList: an empty blob saved with version -1 under the
        /// set's name.
        /// </summary>
        public bool DeleteToolbarSet(string i_SiteID, string i_ToolbarSetName)
        {
            Logger.LogInfo("KWSProxy.DeleteToolbarSet start. SiteID: {0} Name: {1}", i_SiteID, i_ToolbarSetName);
            bool ret = false;
            try
            {
                byte[] blobValue = new byte[0];
                ret = this.SaveSPClientBlob(i_SiteID, BlobTypeIndex.TOOLBARSETS, blobValue, "text/plain", -1, i_ToolbarSetName);
            }
            catch (Exception ex)
            {
                ex.Data.Add("SiteID", i_SiteID);
                ex.Data.Add("ToolbarSetName", i_ToolbarSetName);
                ex.Data.Add("SessionID", this.SessionId);
                Logger.LogException("KWSProxy.DeleteToolbarSet error", ex);
            }
            Logger.LogInfo("KWSProxy.DeleteToolbarSet end. SiteID: {0} Name: {1} Success: {2}", i_SiteID, i_ToolbarSetName, ret);
            return ret;
        }

        /// <summary>
        /// Returns the Version of the single matching record, or 0 when there are none, several, or
        /// a failed lookup. Callers add one to the result for the next save, so 0 yields version 1.
        /// </summary>
        private int ReadVersionNumber(string i_UserID, BlobTypeIndex i_BlobType, string i_Name)
        {
            Logger.LogInfo("KWSProxy.ReadVersionNumber start. UserID: {0} BlobType: {1} Name: {2}", i_UserID, this.BlobType[(int)i_BlobType], i_Name);
            int ret = 0;
            try
            {
                ClientDataType data = this.RetrieveOneData(i_UserID, i_BlobType, i_Name);
                if (data != null)
                    ret = data.Version;
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserID", i_UserID);
                ex.Data.Add("BlobTypeIndex", i_BlobType.ToString());
                ex.Data.Add("Name", i_Name);
                ex.Data.Add("SessionID", this.SessionId);
                Logger.LogException("KWSProxy.ReadVersionNumber error", ex);
            }
            Logger.LogInfo("KWSProxy.ReadVersionNumber end. Version: {0}", ret);
            return ret;
        }

        private int ReadVersionNumber(string i_UserID, BlobTypeIndex i_BlobType)
        {
            return this.ReadVersionNumber(i_UserID, i_BlobType, "");
        }
        
        /// <summary>
        /// Lists record names only, one per record of the type, in the order the service returned
        /// them, and duplicates are kept. The list is created up front and returned on every path,
        /// so a failed or empty lookup gives an empty list rather than null.
        /// </summary>
        private List<string> ReadTypedLists(string i_UserID, BlobTypeIndex i_BlobType)
        {
            Logger.LogInfo("KWSProxy.ReadTypedLists start. UserID: {0} BlobType: {1}", i_UserID, this.BlobType[(int)i_BlobType]);

            List<string> ret = new List<string>();
            try
            {
                ClientDataType[] data = this.RetrieveData(i_UserID, i_BlobType, "");
                if (data == null)
                {
                    Logger.LogInfo("KWSProxyReadTypedLists - RetrieveData failed.");
                    return ret;
                }
                for (int i = 0, count = data.Length; i < count; i++)
                {
                    ret.Add(data[i].Name);
                }
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserID", i_UserID);
                ex.Data.Add("BlobTypeIndex", i_BlobType.ToString());
                ex.Data.Add("SessionID", this.SessionId);
                Logger.LogException("KWSProxy.ReadTypedListNames error", ex);
            }
            Logger.LogInfo("KWSProxy.ReadTypedLists end. Count: {0}", ret.Count);
            return ret;
        }

        /// <summary>
        /// Writes the single matching blob to i_FileName with File.WriteAllBytes, which replaces
        /// the whole file. A found blob with zero bytes returns true but leaves the file untouched,
        /// so an existing file keeps its old content. A missing blob, or one with null contents,
        /// returns false.
        /// </summary>
        private bool ReadContent(string i_UserID, BlobTypeIndex i_BlobType, string i_FileName, string i_Name)
        {
            Logger.LogInfo("KWSProxy.ReadContent start. UserID: {0} BlobType: {1} Name: {2} File: {3}", i_UserID, this.BlobType[(int)i_BlobType], i_Name, i_FileName);

            bool ret = false;
            try
            {
                ClientBlobType data = this.RetrieveOneBlob(i_UserID, i_BlobType, i_Name);
                if ((data != null) && (data.Blob != null) && (data.Blob.Value != null))
                {
                    byte[] blobValue = data.Blob.Value;
                    if ((blobValue != null) && (blobValue.Length > 0))
                        File.WriteAllBytes(i_FileName, blobValue);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                ex.Data.Add("UserID", i_UserID);
                ex.Data.Add("BlobTypeIndex", i_BlobType.ToString());
                ex.Data.Add("FileName", i_FileName);
                ex.Data.Add("Name", i_Name);
                ex.Data.Add("SessionID", this.SessionId);
                Logger.LogException("KWSProxy.ReadBlobContent error", ex);
            }
            Logger.LogInfo("KWSProxy.ReadContent end. UserID: {0} BlobType: {1} Name: {2} File: {3} Success: {4}", i_UserID, this.BlobType[(int)i_BlobType],
                            i_Name, i_FileName, ret);
            return ret;
        }

        private bool ReadContent(string i_UserID, BlobTypeIndex i_BlobType, string i_FileName)
        {
            return this.ReadContent(i_UserID, i_BlobType, i_FileName, "");
        }

        public int ReadPreferencesVersionNumber(string i_UserID)
        {
            return this.ReadVersionNumber(i_UserID, BlobTypeIndex.PREFERENCES);
        }

        public bool ReadPreferences(string i_UserID, string i_PreferencesFileName)
        {
            return this.ReadContent(i_UserID, BlobTypeIndex.PREFERENCES, i_PreferencesFileName);
        }
        #endregion // 4.5 User Preferences

        #endregion // IWebServiceApi implementation


        #region Question Maps

        /// <summary>
        /// Filters by question-map ids and by document ids, each dropped when empty; the result is
        /// null on failure or when no maps come back.
        /// </summary>
        public KWSQuestionMap[] FindQuestionMaps(List<string> i_QMIDs, List<string> i_DocumentIDs)
        {
            Logger.LogInfo("KWSProxy.FindQuestionMaps start. QMIDs: {0} DocumentIDs: {1}",
                            (i_QMIDs == null) ? "null" : i_QMIDs.Count.ToString(),
                            (i_DocumentIDs == null) ? "null" : i_DocumentIDs.Count.ToString());

            KWSQuestionMap[] ret = null;
            FindQuestionMapsRequest fqmRequest = null;
            FindQuestionMapsResponse fqmResponse = null;

            try
            {
                fqmRequest = RequestTypeFactory.New<FindQuestionMapsRequest>(this.SessionId);
                if ((i_QMIDs != null) && (i_QMIDs.Count > 0))
                    fqmRequest.QuestionMapIds = i_QMIDs.ToArray();
                if ((i_DocumentIDs != null) && (i_DocumentIDs.Count > 0))
                    fqmRequest.DocumentIds = i_DocumentIDs.ToArray();

                fqmResponse = m_KWSProxy.FindQuestionMaps(fqmRequest);
                if (IsValidResponse(fqmResponse, fqmRequest.RequestId))
                    if (fqmResponse.QuestionMaps != null)
                        ret = KWSConversionMethods.ToKWSQuestionMapArray(fqmResponse.QuestionMaps);
            }
            catch (Exception ex)
            {
                ex.Data.Add("QMIDs", (i_QMIDs == null) ? "null" : i_QMIDs.Count.ToString());
                ex.Data.Add("DocumentIDs", (i_DocumentIDs == null) ? "null" : i_DocumentIDs.Count.ToString());
                Logger.LogException(ex, "KWSProxy.FindQuestionMaps");
            }
            Logger.LogInfo("KWSProxy.FindQuestionMaps end. QMs: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }

        /// <summary>
        /// CorrectAnswerIndices is flattened to one string by ArrayToString, and Weight is narrowed
        /// to short by a cast. The other question fields are assigned directly.
        /// </summary>
        private QuestionType QuestionToQuestionType(KWSQuestion i_Question)
        {
            QuestionType ret = new QuestionType();
            ret.QuestionId = i_Question.QuestionID;
            ret.Sequence = i_Question.Sequence;
            ret.Question = i_Question.Question;
            ret.RightSideChoices = i_Question.RightSideChoices;
            ret.PossibleAnswers = i_Question.PossibleAnswers;
            ret.CorrectAnswerIndexes = KWSUtilities.ArrayToString(i_Question.CorrectAnswerIndices);
            ret.CorrectAnswer = i_Question.CorrectAnswerText;
            ret.ExpectedResponseType = i_Question.ExpectedResponseType;
            ret.Weight = (short)i_Question.Weight;
            return ret;
        }

        /// <summary>
        /// Converts each question in order. A null Questions array leaves the wire field null
        /// rather than an empty array.
        /// </summary>
        private QuestionMapType QMToQMType(KWSQuestionMap i_QM)
        {
            QuestionMapType ret = new QuestionMapType();
            ret.QuestionMapId = i_QM.QuestionMapID;
            ret.DocumentId = i_QM.DocumentID;
            if (i_QM.Questions != null)
            {
                int count = i_QM.Questions.Length;
                ret.Questions = new QuestionType[count];
                for (int i = 0; i < count; i++)
                    ret.Questions[i] = this.QuestionToQuestionType(i_QM.Questions[i]);
            }
            return ret;
        }

        /// <summary>
        /// Saves one map together with all its questions in a single request; the result is true
        /// only for a valid reply.
        /// </summary>
        public bool SaveQuestionMap(KWSQuestionMap i_QuestionMap)
        {
            Logger.LogInfo("KWSProxy.SaveQuestionMap start. QMID: {0}", (i_QuestionMap != null) ? i_QuestionMap.QuestionMapID : "null");

            bool ret = false;
            try
            {
                SaveQuestionMapRequest requestObject = RequestTypeFactory.New<SaveQuestionMapRequest>(this.SessionId);
                requestObject.QuestionMap = this.QMToQMType(i_QuestionMap);
                SaveQuestionMapResponse responseValue = m_KWSProxy.SaveQuestionMap(requestObject);
                if (this.IsValidResponse(responseValue, requestObject.RequestId))
                    ret = true;
            }
            catch (Exception ex)
            {
                ex.Data.Add("QMID", i_QuestionMap.QuestionMapID);
                ex.Data.Add("DocumentID", i_QuestionMap.DocumentID);
                Logger.LogException(ex, "KWSProxy.SaveQuestionMap");
            }
            Logger.LogInfo("KWSProxy.SaveQuestionMap end. Success: {0}", ret);
            return ret;
        }

        /// <summary>
        /// The id is sent without an IsValidId check; the result is true only for a valid reply.
        /// </summary>
        public bool DeleteQuestionMap(string i_QMID)
        {
            Logger.LogInfo("KWSProxy.DeleteQuestionMap start. QMID: {0}", i_QMID);

            bool ret = false;
            try
            {
                DeleteQuestionMapRequest requestObject = RequestTypeFactory.New<DeleteQuestionMapRequest>(this.SessionId);
                requestObject.QuestionMapId = i_QMID;
                DeleteQuestionMapResponse responseValue = m_KWSProxy.DeleteQuestionMap(requestObject);
                if (this.IsValidResponse(responseValue, requestObject.RequestId))
                    ret = true;
            }
            catch (Exception ex)
            {
                ex.Data.Add("QMID", i_QMID);
                Logger.LogException(ex, "KWSProxy.DeleteQuestionMap");
            }
            Logger.LogInfo("KWSProxy.DeleteQuestionMap end. Success: {0}", ret);
            return ret;
        }

        #endregion // Question Maps


        #region K3000 5.1.1 AssignmentLog

        /// <summary>
        /// Filters by assignment ids and by assignment-log ids, each dropped when empty; the result
        /// is null on failure or when no logs come back.
        /// </summary>
        public KWSAssignmentLog[] FindAssignmentLogs(List<string> i_AssignmentIDs, List<string> i_ALIDs)
        {
            Logger.LogInfo("KWSProxy.FindAssignmentLogs start. AssignmentIDs: {0} ALIDs: {1}",
                            (i_AssignmentIDs == null) ? "null" : i_AssignmentIDs.Count.ToString(),
                            (i_ALIDs == null) ? "null" : i_ALIDs.Count.ToString());

            KWSAssignmentLog[] ret = null;
            FindAssignmentLogsRequest falRequest = null;
            FindAssignmentLogsResponse falResponse = null;

            try
            {
                falRequest = RequestTypeFactory.New<FindAssignmentLogsRequest>(this.SessionId);
                if ((i_AssignmentIDs != null) && (i_AssignmentIDs.Count > 0))
                    falRequest.AssignmentIds = i_AssignmentIDs.ToArray();
                if ((i_ALIDs != null) && (i_ALIDs.Count > 0))
                    falRequest.AssignmentLogIds = i_ALIDs.ToArray();

                falResponse = m_KWSProxy.FindAssignmentLogs(falRequest);
                if (IsValidResponse(falResponse, falRequest.RequestId))
                    if (falResponse.AssignmentLogs != null)
                        ret = KWSConversionMethods.ToKWSAssignmentLogArray(falResponse.AssignmentLogs);
            }
            catch (Exception ex)
            {
                ex.Data.Add("AssignmentIDs", (i_AssignmentIDs == null) ? "null" : i_AssignmentIDs.Count.ToString());
                ex.Data.Add("ALIDs", (i_ALIDs == null) ? "null" : i_ALIDs.Count.ToString());
                Logger.LogException(ex, "KWSProxy.FindAssignmentLogs");
            }
            Logger.LogInfo("KWSProxy.FindAssignmentLogs end. AssignmentLogs: {0}", (ret != null) ? ret.Length.ToString() : "null");
            return ret;
        }

        /// <summary>
        /// AuthorID on the client object becomes CreatorId on the wire; the other fields map by
        /// name.
        /// </summary>
        private AssignmentLogType AssignmentLogToAssignmentLogType(KWSAssignmentLog i_AssignmentLog)
        {
            AssignmentLogType ret = new AssignmentLogType();
            ret.AssignmentLogId = i_AssignmentLog.AssignmentLogID;
            ret.AssignmentId = i_AssignmentLog.AssignmentID;
            ret.CreatedTime = i_AssignmentLog.CreatedTime;
            ret.CreatorId = i_AssignmentLog.AuthorID;
            ret.Comments = i_AssignmentLog.Comments;

            return ret;
        }

        public bool SaveAssignmentLog(KWSAssignmentLog i_AssignmentLog)
        {
            Logger.LogInfo("KWSProxy.SaveAssignmentLog start. AssignmentLogID: {0}", (i_AssignmentLog != null) ? i_AssignmentLog.AssignmentLogID : "null");

            bool ret = false;
            try
            {
                SaveAssignmentLogRequest requestObject = RequestTypeFactory.New<SaveAssignmentLogRequest>(this.SessionId);

                requestObject.AssignmentLog = this.AssignmentLogToAssignmentLogType(i_AssignmentLog);

                SaveAssignmentLogResponse responseValue = m_KWSProxy.SaveAssignmentLog(requestObject);
                if (this.IsValidResponse(responseValue, requestObject.RequestId))
                    ret = true;
            }
            catch (Exception ex)
            {
                ex.Data.Add("AssignmentID", i_AssignmentLog.AssignmentID);
                ex.Data.Add("ALID", i_AssignmentLog.AssignmentLogID);
                Logger.LogException(ex, "KWSProxy.SaveAssignmentLog");
            }
            Logger.LogInfo("KWSProxy.SaveAssignmentLog end. Success: {0}", ret);
            return ret;
        }
        #endregion // K3000 5.1.1 AssignmentLog


        #region K3000 5.1.2 DataPoints
        
        /// <summary>
        /// DataPointID is turned into a string with ToString, and Arguments is copied into an array
        /// when present. The assignment and document ids are set only when IsValidId accepts them,
        /// so a data point can be logged without either.
        /// </summary>
        private DataPointType DPToDPType(KWSDataPoint i_DP)
        {
            DataPointType ret = new DataPointType();
            ret.DataPointId = i_DP.DataPointID.ToString();
            ret.Action = i_DP.Action;
            if (i_DP.Arguments != null)
                ret.Arguments = i_DP.Arguments.ToArray();
            if (KWSUtilities.IsValidId(i_DP.AssignmentID))
                ret.AssignmentId = i_DP.AssignmentID;
            if (KWSUtilities.IsValidId(i_DP.DocumentID))
                ret.DocumentId = i_DP.DocumentID;
            ret.Time = i_DP.TheTime;

            return ret;
        }

        public bool LogDataPoints(KWSDataPoint[] i_DPs)
        {
            Logger.LogInfo("KWSProxy.LogDataPoints start. Input Array Length: {0}", (i_DPs != null) ? i_DPs.Length.ToString() : "null");
            bool ret = false;
            // Null or empty input returns false without a call. All points go in one request,
            // which is made with the parameterless factory overload; SessionId is then set on it
            // directly.
            if ((i_DPs != null) && (i_DPs.Length > 0))
            {
                try
                {
                    LogDataPointsRequest requestObject = RequestTypeFactory.New<LogDataPointsRequest>();
                    requestObject.SessionId = this.SessionId;
                    int count = i_DPs.Length;
                    DataPointType[] dps = new DataPointType[count];
                    for (int i = 0; i < count; i++)
                    {
                        dps[i] = DPToDPType(i_DPs[i]);
                    }
                    requestObject.DataPoints = dps;
                    LogDataPointsResponse responseValue = m_KWSProxy.LogDataPoints(requestObject);
                    if (this.IsValidResponse(responseValue, requestObject.RequestId))
                        ret = true;
                }
                catch (Exception ex)
                {
                    ex.Data.Add("DataPointCount", i_DPs.Length);
                    Logger.LogException(ex, "KWSProxy.LogDataPoints");
                }
            }
            Logger.LogInfo("KWSProxy.LogDataPoints end. Input Array Length: {0} Success: {1}", (i_DPs != null) ? i_DPs.Length.ToString() : "null", ret);
            return ret;
        }

        /// <summary>
        /// Builds data points from the nested string lists through
        /// ProxyUtilities.ToKWSLogDataPointArray and passes them to the array overload, which
        /// returns false for a null or empty result.
        /// </summary>
        public bool LogDataPoints(List<List<string>> i_DPs)
        {
            KWSDataPoint[] dps = ProxyUtilities.ToKWSLogDataPointArray(i_DPs);
            return this.LogDataPoints(dps);
        }
        
        #endregion // K3000 5.1.2 DataPoints


        //// 4.1 Other Implemented Services

        #region 4.1 Other Implemented Services

        #region Login/logout/keepalive

        public KWSLoginResponse Login(string i_TeacherUserName, string i_User, string i_Password, KWSLoginRequestLicenseType i_LT)
        {
            // The teacher user name is not used; this overload is the same as the three-argument
            // Login.
            return Login(i_User, i_Password, i_LT);
        }

        /// <summary>
        /// Builds a login request with the application, this machine's id from
        /// KWSUtilities.GetMachineUID, the license type and a fixed version string, then adds the
        /// credentials. Login does not check the reply with IsValidResponse: whatever SessionId the
        /// reply carries becomes the session.
        /// </summary>
        public KWSLoginResponse Login(string i_User, string i_Password, KWSLoginRequestLicenseType i_LT)
        {
            Logger.LogInfo("KWSProxy.Login start. User: {0} License: {1}", i_User, i_LT);
            LoginResponse lResponse = null;

            LoginRequest lRequest = RequestTypeFactory.New<LoginRequest>();
            lRequest.Application = LoginRequestApplication.K3000;
            lRequest.MachineId = KWSUtilities.GetMachineUID();
            lRequest.LicenseType = i_LT;
            lRequest.Version = "12";

            lRequest.UserLogin = i_User;
            lRequest.Password = i_Password;

            try
            {
                // SessionId is cleared before the call, so a failed login does not leave an
                // earlier session in place. On return it takes the reply's SessionId, which is
                // null if the reply carries none.
                this.SessionId = null;
                lResponse = m_KWSProxy.Login(lRequest);
                this.SessionId = lResponse.SessionId;
            }
            catch (Exception ex)
            {
                ex.Data.Add("User", i_User);
                ex.Data.Add("License", i_LT.ToString());
                Logger.LogException(ex, "KWSProxy.Login");
                // On an exception, a failure reply with Code 1 and the exception message is built
                // locally, so the caller gets a failure response instead of an exception. Its
                // EntityId is a fixed literal.
                lResponse = new LoginResponse();
                lResponse.Success = false;
                lResponse.Errors = new MessageType[]{ 
                                    new MessageType { 
                                            Code = 1, 
                                            Description = ex.Message,
                                            EntityType = MessageTypeEntityType.USER,
                                            EntityId = "12345"
                                    }
                                };
            }
            Logger.LogInfo("KWSProxy.Login end. Success: {0} SessionID: {1}", lResponse.Success, this.SessionId);
            return KWSConversionMethods.ToKWSLoginResponse(lResponse);
        }

        public KWSLogoutResponse Logout()
        {
            Logger.LogInfo("KWSProxy.Logout start. SessionID: {0}", this.SessionId);
            LogoutResponse lResponse = null;

            LogoutRequest lRequest = RequestTypeFactory.New<LogoutRequest>(this.SessionId);

            // With no session, the service is not called and a locally built success reply is
            // returned, so logging out twice succeeds. The session is cleared only on a valid
            // reply; an invalid reply or an exception keeps it, so a later Logout can try again.
            if (!string.IsNullOrEmpty(this.SessionId))
            {
                try
                {
                    lResponse = m_KWSProxy.Logout(lRequest);
                    if (IsValidResponse(lResponse, lRequest.RequestId))
                        this.SessionId = null;
                }
                catch (Exception ex)
                {
                    ex.Data.Add("SessionID", this.SessionId);
                    Logger.LogException(ex, "KWSProxy.Logout");
                    // The local failure reply echoes this request's RequestId and takes its
                    // ResponseId from KWSUtilities.GetDefaultId, while the no-session success
                    // reply uses a new GUID.
                    lResponse = new LogoutResponse();
                    lResponse.RequestId = lRequest.RequestId;
                    lResponse.ResponseId = KWSUtilities.GetDefaultId();
                    lResponse.Success = false;
                    lResponse.Errors = new MessageType[]{ 
                                        new MessageType { 
                                                Code = 1, 
                                                Description = ex.Message,
                                                EntityType = MessageTypeEntityType.USER,
                                                EntityId = "12345"
                                        }
                                    };
                }
            }
            else
            {
                lResponse = new LogoutResponse();
                lResponse.Success = true;
                lResponse.ResponseId = System.Guid.NewGuid().ToString();
                lResponse.RequestId = lRequest.RequestId;
                lResponse.Errors = null;
            }
            Logger.LogInfo("KWSProxy.Logout end. Success: {0} SessionID: {1}", lResponse.Success, this.SessionId);
            return KWSConversionMethods.ToKWSLogoutResponse(lResponse);
        }

        public KWSKeepAliveResponse KeepSessionAlive()
        {
            Logger.LogInfo("KWSProxy.KeepSessionAlive start. SessionID: {0}", this.SessionId);
            KeepSessionAliveResponse kaResponse = null;

            KeepSessionAliveRequest kaRequest = RequestTypeFactory.New<KeepSessionAliveRequest>(this.SessionId);
            
            // Without a session, it returns a locally built failure and makes no call. A reply
            // with Success false clears SessionId, so later calls report no session until Login
            // runs again. An exception, by contrast, leaves the session in place.
            if (!string.IsNullOrEmpty(this.SessionId))
            {
                try
                {
                    kaResponse = m_KWSProxy.KeepSessionAlive(kaRequest);

                    if (!kaResponse.Success)
                        SessionId = null;
                }
                catch (Exception ex)
                {
                    ex.Data.Add("SessionID", this.SessionId);
                    Logger.LogException(ex, "KWSProxy.KeepSessionAlive");
                    kaResponse = new KeepSessionAliveResponse();
                    kaResponse.RequestId = kaRequest.RequestId;
                    kaResponse.ResponseId = KWSUtilities.GetDefaultId();
                    kaResponse.Success = false;
                    kaResponse.Errors = new MessageType[]{ 
                                        new MessageType { 
                                                Code = 1, 
                                                Description = ex.Message,
                                                EntityType = MessageTypeEntityType.USER,
                                                EntityId = "12346"
                                        }
                                    };
                }
            }
            else
            {
                kaResponse = new KeepSessionAliveResponse();
                kaResponse.Success = false;
                kaResponse.ResponseId = System.Guid.NewGuid().ToString();
                kaResponse.RequestId = kaRequest.RequestId;
                kaResponse.Errors = new MessageType[]{ 
                                        new MessageType { 
                                                Code = 1, 
                                                Description = "No Session ID to Keep Alive",
                                                EntityType = MessageTypeEntityType.USER,
                                                EntityId = "12347"
                                        }
                                    };
            }
            Logger.LogInfo("KWSProxy.KeepSessionAlive end. Success: {0} SessionID: {1}", kaResponse.Success, this.SessionId);
            if (kaResponse == null)
                return null;
            else
                return KWSConversionMethods.ToKWSKeepAliveResponse(kaResponse);
        }

        #endregion // Login/logout/keepalive

        #region Get Url

        /// <summary>
        /// Asks the service for a URL of the given type, adding the class id only when IsValidId
        /// accepts it. An invalid reply or an exception gives the empty string.
        /// </summary>
        public string GetUrl(KWSGetUrlRequestUrlType i_UrlType, string i_ClassID)
        {
            string ret = "";
            GetUrlRequest gRequest = RequestTypeFactory.New<GetUrlRequest>(this.SessionId);
            try
            {
                gRequest.UrlType = i_UrlType;
                if (KWSUtilities.IsValidId(i_ClassID))
                    gRequest.ClassId = i_ClassID;
                GetUrlResponse gResponse = m_KWSProxy.GetUrl(gRequest);
                if (IsValidResponse(gResponse, gRequest.RequestId))
                    ret = gResponse.Url;
            }
            catch (Exception ex)
            {
                ex.Data.Add("UrlType", i_UrlType.ToString());
                ex.Data.Add("ClassID", i_ClassID);
                Logger.LogException(ex, "KWSProxy.GetUrl");
            }
            return ret;
        }

        #endregion // Get Url

        #region Utility

        /// <summary>
        /// Static, so the constructor can call it before the client exists. It reads the WSURL
        /// value first from the plain path under LocalMachine, then from the Wow6432Node path,
        /// where 64-bit Windows keeps 32-bit entries. A missing or empty value under the first key
        /// falls through to the second. A missing key or value there, or any exception, gives
        /// DEFAULT_WEB_SERVICE_URL.
        /// </summary>
        public static string GetProxyUrl()
        {
            string ret = string.Empty;

            // try registry

            try
            {
                //Registry Key for SOFTWARE\KESI\Kurzweil 3000\WebLic
                Microsoft.Win32.RegistryKey rk32 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\KESI\Kurzweil 3000\WebLic");

                if (rk32 != null)
                {
                    object val = rk32.GetValue("WSURL");
                    if (val != null)
                    {
                        ret = val.ToString();
                        Logger.LogInfo("KWSProxy.GetProxyUrl - Registry - {0}", ret);
                    }
                    rk32.Close();
                }

                if (string.IsNullOrEmpty(ret))
                {
                    //Registry Key for SOFTWARE\Wow6432Node\KESI\Kurzweil 3000\WebLic
                    rk32 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\KESI\Kurzweil 3000\WebLic");

                    if (rk32 != null)
                    {
                        object val = rk32.GetValue("WSURL");
                        if (val != null)
                        {
                            ret = val.ToString();
                            Logger.LogInfo("KWSProxy.GetProxyUrl - Registry (Wow6432Node) - {0}", ret);
                        }
                        else
                        {
                            ret = DEFAULT_WEB_SERVICE_URL;
                            Logger.LogInfo("KWSProxy.GetProxyUrl - No Registry (Wow6432Node) Value - {0}", ret);
                        }
                        rk32.Close();
                    }
                    else
                    {
                        ret = DEFAULT_WEB_SERVICE_URL;
                        Logger.LogInfo("KWSProxy.GetProxyUrl - No Registry Key - {0}", ret);
                    }
                }
            }
            catch
            {
                ret = DEFAULT_WEB_SERVICE_URL;
                Logger.LogInfo("KWSProxy.GetProxyUrl - Registry Error - {0}", ret);
            }

            return ret;
        }

        /// <summary>
        /// A reply counts only if Success is set, Errors is null and it echoes the RequestId of the
        /// request it answers. A reply with Success true but a non-null, empty Errors array still
        /// fails. A null reply throws NullReferenceException, which callers inside a try log as an
        /// error.
        /// </summary>
        private bool IsValidResponse(ResponseType i_response, string i_RequestId)
        {
            return (i_response.Success && (i_response.Errors == null) && (i_response.RequestId == i_RequestId));
        }

        #endregion // Utility

        #endregion // 4.1 Other Implemented Services
    }
}
