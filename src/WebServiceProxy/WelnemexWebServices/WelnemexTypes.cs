// The data types of the Welnemex web service that the LORNETIX converters read.
using System;

namespace WelnemexWebServices
{
    /// <summary>
    /// An unset enum field holds 0, which is its first member, so a new AssignmentType starts with
    /// Status NotStarted.
    /// </summary>
    public enum AssignmentStatusType { NotStarted, InProgress, Submitted, Graded }

    /// <summary>
    /// By the same rule, a DocumentHistoryType whose Status is never set reads as Draft.
    /// </summary>
    public enum DocumentStatusType { Draft, Published, Archived, Banked }

    /// <summary>
    /// USER is the only member, so EntityType on every MessageType is USER whether or not it was
    /// assigned.
    /// </summary>
    public enum MessageTypeEntityType { USER }

    /// <summary>
    /// Being abstract, only the derived responses are created, and each carries Success, Errors and
    /// the two ids; Success stays false until it is set.
    /// </summary>
    public abstract class ResponseType
    {
        public bool Success { get; set; }
        /// <summary>
        /// Defaults to null rather than an empty array until a value is assigned.
        /// </summary>
        public MessageType[] Errors { get; set; }
        public string RequestId { get; set; }
        public string ResponseId { get; set; }
    }

    public class MessageType
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public MessageTypeEntityType EntityType { get; set; }
        public string EntityId { get; set; }
    }

    /// <summary>
    /// This response and LogoutResponse add no fields, so all they report is what ResponseType
    /// holds.
    /// </summary>
    public class KeepSessionAliveResponse : ResponseType { }

    public class LogoutResponse : ResponseType { }

    /// <summary>
    /// A login returns the session id together with the signed-in user, an array of classes and a
    /// single campus and district; both permission flags default to false when not set.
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

    /// <summary>
    /// Active is a bool defaulting to false, so a UserType built without setting it reads as
    /// inactive.
    /// </summary>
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
    /// AnswerIndexes is one string rather than an array, so any list of indexes it holds must be
    /// split by its reader; PercentCorrect is a plain int whose range this type does not keep.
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

    public class AssignmentType
    {
        public string AssignmentId { get; set; }
        public string TaskId { get; set; }
        public string ClassId { get; set; }
        public string StudentId { get; set; }
        /// <summary>
        /// Every DateTime field in these types holds DateTime.MinValue until it is assigned.
        /// </summary>
        public DateTime BeginTime { get; set; }
        public DateTime DueTime { get; set; }
        public AssignmentStatusType Status { get; set; }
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

    public class AssignmentLogType
    {
        public string AssignmentLogId { get; set; }
        public string AssignmentId { get; set; }
        public DateTime CreatedTime { get; set; }
        public string CreatorId { get; set; }
        public string Comments { get; set; }
    }

    /// <summary>
    /// TotalPages and StartingPageNo are ints that default to 0, while WordsPerPage is kept as a
    /// string, not a number.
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
        public int StartingPageNo { get; set; }
        public string WordsPerPage { get; set; }
    }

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
    /// RightSideChoices and PossibleAnswers are string arrays, but CorrectAnswerIndexes is a single
    /// string, in the same form as AnswerType.AnswerIndexes.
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
        /// <summary>
        /// A short, so Weight can only hold values from -32768 to 32767.
        /// </summary>
        public short Weight { get; set; }
    }

    public class QuestionMapType
    {
        public string QuestionMapId { get; set; }
        public string DocumentId { get; set; }
        /// <summary>
        /// Questions is null until assigned, and its order is not tied to each question's Sequence
        /// by this type.
        /// </summary>
        public QuestionType[] Questions { get; set; }
    }

    public class TaskType
    {
        public string TaskId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tags { get; set; }
        /// <summary>
        /// One task can list several document ids in this array but names only one question map.
        /// </summary>
        public string[] DocumentIds { get; set; }
        public string QuestionMapId { get; set; }
        public string ExpectedResponseType { get; set; }
        public string State { get; set; }
    }

    public class TaskHistoryType
    {
        public string TaskId { get; set; }
        public string LastModifiedAuthorId { get; set; }
        /// <summary>
        /// Unlike the assignment and document histories, this one keeps only the last change, with
        /// no created or status times.
        /// </summary>
        public DateTime LastModifiedTime { get; set; }
    }
}
