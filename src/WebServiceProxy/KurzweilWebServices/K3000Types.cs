// The data types of the K3000 web service, as wsdl.exe would generate them from its WSDL:
// requests derive from RequestType, responses from ResponseType.
using System;
using System.Xml.Serialization;

namespace KurzweilWebServices
{
    #region Enums

    /// <summary>
    /// With no explicit values the first member is 0, so NotStarted is what a Status field holds
    /// when never set or when the element was absent from the XML.
    /// </summary>
    public enum AssignmentStatusType { NotStarted, InProgress, Submitted, Graded }

    /// <summary>
    /// Draft is the 0 default. ToKWSDocHistory copies publisher data for each of the other three
    /// members.
    /// </summary>
    public enum DocumentStatusType { Draft, Published, Archived, Banked }

    /// <summary>
    /// Home, the first member, is what GetUrlRequest.UrlType holds unless set.
    /// </summary>
    public enum GetUrlRequestUrlType { Home, Assignments, Reports }

    /// <summary>
    /// The only member, so it is also the default for LoginRequest.Application.
    /// </summary>
    public enum LoginRequestApplication { K3000 }

    /// <summary>
    /// Standalone is the 0 default for LoginRequest.LicenseType.
    /// </summary>
    public enum LoginRequestLicenseType { Standalone, Network, Web }

    /// <summary>
    /// Carried unchanged into KWSMessageType.EntityType by ToKWSMessageType.
    /// </summary>
    public enum MessageTypeEntityType { USER, SESSION, ENTITY }

    #endregion Enums

    #region Bases

    /// <summary>
    /// Every request type below derives from this, so each carries RequestId and SessionId
    /// alongside its own fields. LogoutRequest and KeepSessionAliveRequest add nothing else.
    /// </summary>
    public abstract class RequestType
    {
        public string RequestId { get; set; }
        public string SessionId { get; set; }
    }

    /// <summary>
    /// Every response type below derives from this. Errors is a reference that stays null when the
    /// service sends none, and the conversion methods check for that before converting. Empty
    /// responses such as SaveAssignmentsResponse carry only these four members.
    /// </summary>
    public abstract class ResponseType
    {
        public bool Success { get; set; }
        public MessageType[] Errors { get; set; }
        public string RequestId { get; set; }
        public string ResponseId { get; set; }
    }

    /// <summary>
    /// One entry of ResponseType.Errors; ToKWSMessageType copies all four members.
    /// </summary>
    public class MessageType
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public MessageTypeEntityType EntityType { get; set; }
        public string EntityId { get; set; }
    }

    #endregion Bases

    #region Data types

    public class DistrictType
    {
        public string DistrictId { get; set; }
        public string Name { get; set; }
    }

    public class CampusType
    {
        public string CampusId { get; set; }
        public string Name { get; set; }
        public string DistrictId { get; set; }
    }

    public class ClassType
    {
        public string ClassId { get; set; }
        public string Name { get; set; }
        public string CampusId { get; set; }
        public string TeacherId { get; set; }
    }

    public class UserType
    {
        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserLogin { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
        public string Role { get; set; }
    }

    /// <summary>
    /// AnswerIndexes is a single space-separated string, not an array, and ToKWSAnswer splits it.
    /// PercentCorrect has no Specified flag, so XmlSerializer always writes it, as 0 when unset.
    /// </summary>
    public class AnswerType
    {
        public string AnswerId { get; set; }
        public string QuestionId { get; set; }
        public string AssignmentId { get; set; }
        public string AnswerIndexes { get; set; }
        public string AnswerText { get; set; }
        public int PercentCorrect { get; set; }
    }

    /// <summary>
    /// The value-type fields with a matching [XmlIgnore] *Specified flag follow the XmlSerializer
    /// convention: each element is written only when its flag is true, and the flag is set to true
    /// when the element is read. For example, an assignment with BeginTime set but
    /// BeginTimeSpecified left false is sent without a begin time.
    /// </summary>
    public class AssignmentType
    {
        public string AssignmentId { get; set; }
        public string TaskId { get; set; }
        public string ClassId { get; set; }
        public string StudentId { get; set; }
        public DateTime BeginTime { get; set; }
        [XmlIgnore] public bool BeginTimeSpecified { get; set; }
        public DateTime DueTime { get; set; }
        [XmlIgnore] public bool DueTimeSpecified { get; set; }
        public AssignmentStatusType Status { get; set; }
        [XmlIgnore] public bool StatusSpecified { get; set; }
        public string ResponseDocumentId { get; set; }
    }

    public class AssignmentHistoryType
    {
        public string AssignmentId { get; set; }
        public string CreatedAuthorId { get; set; }
        public DateTime CreatedTime { get; set; }
        public string LastModifiedAuthorId { get; set; }
        public DateTime LastModifiedTime { get; set; }
        public DateTime StatusChangedTime { get; set; }
        public string AssignmentLogStatus { get; set; }
    }

    /// <summary>
    /// CreatorId here becomes AuthorID in KWSAssignmentLog.
    /// </summary>
    public class AssignmentLogType
    {
        public string AssignmentLogId { get; set; }
        public string AssignmentId { get; set; }
        public DateTime CreatedTime { get; set; }
        public string CreatorId { get; set; }
        public string Comments { get; set; }
    }

    /// <summary>
    /// EntityType is a plain string here, unlike MessageType's enum. Version has no Specified flag
    /// in this type, so it is always written.
    /// </summary>
    public class ClientDataType
    {
        public string ClientDataId { get; set; }
        public string EntityId { get; set; }
        public string EntityType { get; set; }
        public string Name { get; set; }
        public string Module { get; set; }
        public string DataType { get; set; }
        public string MimeType { get; set; }
        public int Version { get; set; }
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// Pairs a ClientDataType description with its payload in one element.
    /// </summary>
    public class ClientBlobType
    {
        public ClientDataType ClientData { get; set; }
        public ClientBlobTypeBlob Blob { get; set; }
    }

    public class ClientBlobTypeBlob
    {
        /// <summary>
        /// contentType is written as an attribute of the Blob element, and Value as its text
        /// content, which XmlSerializer writes and reads as base64 for a byte array.
        /// </summary>
        [XmlAttribute] public string contentType { get; set; }
        [XmlText] public byte[] Value { get; set; }
    }

    /// <summary>
    /// Arguments is a real string array, unlike the space-separated strings of the document, task
    /// and question types.
    /// </summary>
    public class DataPointType
    {
        public string DataPointId { get; set; }
        public string Action { get; set; }
        public string[] Arguments { get; set; }
        public string AssignmentId { get; set; }
        public string DocumentId { get; set; }
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// Tags and WordsPerPage are single space-separated strings that ToKWSDocInfo splits.
    /// TotalPages and StartingPageNo are sent only when their Specified flags are true and read
    /// back as 0 when absent.
    /// </summary>
    public class DocumentType
    {
        public string DocumentId { get; set; }
        public string URL { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tags { get; set; }
        public bool Published { get; set; }
        public int TotalPages { get; set; }
        [XmlIgnore] public bool TotalPagesSpecified { get; set; }
        public int StartingPageNo { get; set; }
        [XmlIgnore] public bool StartingPageNoSpecified { get; set; }
        public string WordsPerPage { get; set; }
    }

    /// <summary>
    /// PublisherId and PublishedTime reach KWSDocHistory only when Status is not Draft.
    /// </summary>
    public class DocumentHistoryType
    {
        public string DocumentId { get; set; }
        public DocumentStatusType Status { get; set; }
        public string CreatedAuthorId { get; set; }
        public DateTime CreatedTime { get; set; }
        public string LastModifiedAuthorId { get; set; }
        public DateTime LastModifiedTime { get; set; }
        public string PublisherId { get; set; }
        public DateTime PublishedTime { get; set; }
    }

    /// <summary>
    /// CorrectAnswerIndexes is a space-separated string, while RightSideChoices and PossibleAnswers
    /// are arrays. Weight is a short, widened to int on conversion.
    /// </summary>
    public class QuestionType
    {
        public string QuestionId { get; set; }
        public int Sequence { get; set; }
        public string Question { get; set; }
        public string[] RightSideChoices { get; set; }
        public string[] PossibleAnswers { get; set; }
        public string CorrectAnswerIndexes { get; set; }
        public string CorrectAnswer { get; set; }
        public string ExpectedResponseType { get; set; }
        public short Weight { get; set; }
    }

    public class QuestionMapType
    {
        public string QuestionMapId { get; set; }
        public string DocumentId { get; set; }
        public QuestionType[] Questions { get; set; }
    }

    /// <summary>
    /// Tags is one space-separated string; DocumentIds is an array passed through to KWSTask
    /// unchanged.
    /// </summary>
    public class TaskType
    {
        public string TaskId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tags { get; set; }
        public string[] DocumentIds { get; set; }
        public string QuestionMapId { get; set; }
        public string ExpectedResponseType { get; set; }
        public string State { get; set; }
    }

    /// <summary>
    /// ToKWSTaskHistory reads only TaskId and the last-modified fields.
    /// </summary>
    public class TaskHistoryType
    {
        public string TaskId { get; set; }
        public string CreatedAuthorId { get; set; }
        public DateTime CreatedTime { get; set; }
        public string LastModifiedAuthorId { get; set; }
        public DateTime LastModifiedTime { get; set; }
    }

    #endregion Data types

    #region Requests and responses

    /// <summary>
    /// Application and LicenseType have no Specified flags, so they are always sent, as their first
    /// members unless set.
    /// </summary>
    public class LoginRequest : RequestType
    {
        public LoginRequestApplication Application { get; set; }
        public string MachineId { get; set; }
        public LoginRequestLicenseType LicenseType { get; set; }
        public string Version { get; set; }
        public string UserLogin { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// User, Classes, Campus and District may each be absent. ToKWSLoginResponse leaves them null
    /// in that case rather than failing.
    /// </summary>
    public class LoginResponse : ResponseType
    {
        public string SessionId { get; set; }
        public UserType User { get; set; }
        public ClassType[] Classes { get; set; }
        public CampusType Campus { get; set; }
        public DistrictType District { get; set; }
        public bool AssignmentsAllowed { get; set; }
        public bool ReportingAllowed { get; set; }
    }

    public class LogoutRequest : RequestType { }
    public class LogoutResponse : ResponseType { }
    public class KeepSessionAliveRequest : RequestType { }
    public class KeepSessionAliveResponse : ResponseType { }

    public class GetUrlRequest : RequestType
    {
        public GetUrlRequestUrlType UrlType { get; set; }
        public string ClassId { get; set; }
    }

    public class GetUrlResponse : ResponseType
    {
        public string Url { get; set; }
    }

    /// <summary>
    /// The arrays are omitted from the XML when null. ActiveOnly has no Specified flag, so it is
    /// always sent, as false unless set.
    /// </summary>
    public class FindClassesRequest : RequestType
    {
        public string[] ClassIds { get; set; }
        public string[] TeacherIds { get; set; }
        public string[] CampusIds { get; set; }
        public string DistrictId { get; set; }
        public bool ActiveOnly { get; set; }
    }

    public class FindClassesResponse : ResponseType
    {
        public ClassType[] Classes { get; set; }
    }

    public class FindCampusesRequest : RequestType
    {
        public string[] CampusIds { get; set; }
        public string DistrictId { get; set; }
    }

    public class FindCampusesResponse : ResponseType
    {
        public CampusType[] Campuses { get; set; }
    }

    public class FindUsersRequest : RequestType
    {
        public string[] UserIds { get; set; }
        public string[] ClassIds { get; set; }
        public string[] CampusIds { get; set; }
        public string DistrictId { get; set; }
        public bool TaskAuthorsOnly { get; set; }
    }

    public class FindUsersResponse : ResponseType
    {
        public UserType[] Users { get; set; }
    }

    /// <summary>
    /// BeforeModifiedTime and AfterModifiedTime are sent only when their Specified flags are set to
    /// true; assigning a time alone leaves it out of the request. Null arrays such as States are
    /// omitted.
    /// </summary>
    public class FindAssignmentsRequest : RequestType
    {
        public string[] AssignmentIds { get; set; }
        public string[] TaskIds { get; set; }
        public string TeacherId { get; set; }
        public string[] StudentIds { get; set; }
        public AssignmentStatusType[] States { get; set; }
        public DateTime BeforeModifiedTime { get; set; }
        [XmlIgnore] public bool BeforeModifiedTimeSpecified { get; set; }
        public DateTime AfterModifiedTime { get; set; }
        [XmlIgnore] public bool AfterModifiedTimeSpecified { get; set; }
    }

    /// <summary>
    /// ToKWSAssignmentArray reads AssignmentHistories at the same index as Assignments, so it must
    /// be at least as long.
    /// </summary>
    public class FindAssignmentsResponse : ResponseType
    {
        public AssignmentType[] Assignments { get; set; }
        public AssignmentHistoryType[] AssignmentHistories { get; set; }
    }

    public class SaveAssignmentsRequest : RequestType
    {
        public AssignmentType[] Assignments { get; set; }
    }

    public class SaveAssignmentsResponse : ResponseType { }

    public class DeleteAssignmentsRequest : RequestType
    {
        public string[] AssignmentIds { get; set; }
    }

    public class DeleteAssignmentsResponse : ResponseType { }

    /// <summary>
    /// Version and ExactMatch are sent only when their Specified flags are true. EntityIds is
    /// omitted when null.
    /// </summary>
    public class FindClientDataRequest : RequestType
    {
        public string[] EntityIds { get; set; }
        public string DataType { get; set; }
        public string Name { get; set; }
        public int Version { get; set; }
        [XmlIgnore] public bool VersionSpecified { get; set; }
        public bool ExactMatch { get; set; }
        [XmlIgnore] public bool ExactMatchSpecified { get; set; }
    }

    public class FindClientDataResponse : ResponseType
    {
        public ClientDataType[] ClientDataArray { get; set; }
    }

    public class FindClientBlobsRequest : RequestType
    {
        public string[] ClientDataIds { get; set; }
    }

    public class FindClientBlobsResponse : ResponseType
    {
        public ClientBlobType[] ClientBlobs { get; set; }
    }

    public class SaveClientBlobsRequest : RequestType
    {
        public ClientBlobType[] ClientBlobs { get; set; }
    }

    public class SaveClientBlobsResponse : ResponseType { }

    public class FindAnswersRequest : RequestType
    {
        public string[] StudentIds { get; set; }
        public string[] AnswerIds { get; set; }
        public string[] QuestionIds { get; set; }
        public string[] AssignmentIds { get; set; }
    }

    public class FindAnswersResponse : ResponseType
    {
        public AnswerType[] Answers { get; set; }
    }

    public class SaveAnswersRequest : RequestType
    {
        public AnswerType[] Answers { get; set; }
    }

    public class SaveAnswersResponse : ResponseType { }

    /// <summary>
    /// IncludeDocuments and IncludeTasks need their Specified flags to be sent. MaxSize has no flag
    /// and is always sent, as 0 unless set.
    /// </summary>
    public class FindTagsRequest : RequestType
    {
        public string DistrictId { get; set; }
        public string CampusId { get; set; }
        public string TeacherId { get; set; }
        public bool IncludeDocuments { get; set; }
        [XmlIgnore] public bool IncludeDocumentsSpecified { get; set; }
        public bool IncludeTasks { get; set; }
        [XmlIgnore] public bool IncludeTasksSpecified { get; set; }
        public short MaxSize { get; set; }
    }

    /// <summary>
    /// Tags comes back as one string rather than an array.
    /// </summary>
    public class FindTagsResponse : ResponseType
    {
        public string Tags { get; set; }
    }

    /// <summary>
    /// Tags is one string while DocumentIds and AuthorIds are arrays. ExactMatch and both
    /// modified-time bounds are sent only when their Specified flags are true.
    /// </summary>
    public class FindDocumentsRequest : RequestType
    {
        public string[] DocumentIds { get; set; }
        public string SearchTerm { get; set; }
        public string FieldsToInclude { get; set; }
        public string Tags { get; set; }
        public bool ExactMatch { get; set; }
        [XmlIgnore] public bool ExactMatchSpecified { get; set; }
        public string[] AuthorIds { get; set; }
        public DateTime BeforeModifiedTime { get; set; }
        [XmlIgnore] public bool BeforeModifiedTimeSpecified { get; set; }
        public DateTime AfterModifiedTime { get; set; }
        [XmlIgnore] public bool AfterModifiedTimeSpecified { get; set; }
    }

    /// <summary>
    /// Documents and DocumentHistories are consumed as parallel arrays by ToKWSDocInfoArray, paired
    /// by index.
    /// </summary>
    public class FindDocumentsResponse : ResponseType
    {
        public DocumentType[] Documents { get; set; }
        public DocumentHistoryType[] DocumentHistories { get; set; }
    }

    public class SaveDocumentRequest : RequestType
    {
        public DocumentType Document { get; set; }
    }

    public class SaveDocumentResponse : ResponseType { }

    /// <summary>
    /// Only ExactMatch has a Specified flag here. AuthorId, CampusId and DistrictId are single
    /// strings, sent only when not null.
    /// </summary>
    public class FindTasksRequest : RequestType
    {
        public string[] TaskIds { get; set; }
        public string SearchTerm { get; set; }
        public string FieldsToInclude { get; set; }
        public string Tags { get; set; }
        public bool ExactMatch { get; set; }
        [XmlIgnore] public bool ExactMatchSpecified { get; set; }
        public string AuthorId { get; set; }
        public string[] ClassIds { get; set; }
        public string CampusId { get; set; }
        public string DistrictId { get; set; }
    }

    /// <summary>
    /// Tasks and TaskHistories are paired by index in ToKWSTaskArray, so TaskHistories must be at
    /// least as long as Tasks.
    /// </summary>
    public class FindTasksResponse : ResponseType
    {
        public TaskType[] Tasks { get; set; }
        public TaskHistoryType[] TaskHistories { get; set; }
    }

    public class SaveTaskRequest : RequestType
    {
        public TaskType Task { get; set; }
    }

    public class SaveTaskResponse : ResponseType { }

    /// <summary>
    /// Takes one TaskId, unlike DeleteAssignmentsRequest, which takes an array of ids.
    /// </summary>
    public class DeleteTaskRequest : RequestType
    {
        public string TaskId { get; set; }
    }

    public class DeleteTaskResponse : ResponseType { }

    public class FindQuestionMapsRequest : RequestType
    {
        public string[] QuestionMapIds { get; set; }
        public string[] DocumentIds { get; set; }
    }

    public class FindQuestionMapsResponse : ResponseType
    {
        public QuestionMapType[] QuestionMaps { get; set; }
    }

    public class SaveQuestionMapRequest : RequestType
    {
        public QuestionMapType QuestionMap { get; set; }
    }

    public class SaveQuestionMapResponse : ResponseType { }

    /// <summary>
    /// Takes a single QuestionMapId, like DeleteTaskRequest.
    /// </summary>
    public class DeleteQuestionMapRequest : RequestType
    {
        public string QuestionMapId { get; set; }
    }

    public class DeleteQuestionMapResponse : ResponseType { }

    public class FindAssignmentLogsRequest : RequestType
    {
        public string[] AssignmentIds { get; set; }
        public string[] AssignmentLogIds { get; set; }
    }

    public class FindAssignmentLogsResponse : ResponseType
    {
        public AssignmentLogType[] AssignmentLogs { get; set; }
    }

    public class SaveAssignmentLogRequest : RequestType
    {
        public AssignmentLogType AssignmentLog { get; set; }
    }

    public class SaveAssignmentLogResponse : ResponseType { }

    /// <summary>
    /// Carries the service's DataPointType array; KWSDataPoint mirrors these items with a List of
    /// arguments.
    /// </summary>
    public class LogDataPointsRequest : RequestType
    {
        public DataPointType[] DataPoints { get; set; }
    }

    public class LogDataPointsResponse : ResponseType { }

    #endregion Requests and responses
}
