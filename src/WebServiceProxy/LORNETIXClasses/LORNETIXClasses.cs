/*
 * Plain data holders for users, classes, campuses, districts, assignments with their histories and
 * logs, documents, questions, question maps, tasks and answers. They also cover the login, logout
 * and keep-alive responses and their error messages. No type has behaviour: constructors only copy
 * their arguments into auto-properties. Any property a constructor does not set keeps its default
 * (null, 0, false, the enum's zero value or DateTime.MinValue) until assigned. Nested types, such
 * as an assignment holding its history, are linked both by object reference and by matching id
 * strings, and nothing checks that those ids agree.
 */
using System;
using System.Collections.Generic;
using WelnemexWebServices;

namespace LORNETIXClasses
{
    /// <summary>
    /// No constructor, so a new message starts with Code 0, null strings and EntityType at its
    /// enum's zero value.
    /// </summary>
    public class LORNETIXMessageType
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public string EntityId { get; set; }
        public MessageTypeEntityType EntityType { get; set; }
    }

    /// <summary>
    /// The keep-alive and logout responses have the same shape but are separate types, so one
    /// cannot be passed where the other is expected.
    /// </summary>
    public class LORNETIXKeepAliveResponse
    {
        public string RequestId { get; set; }
        public bool Success { get; set; }
        public string ResponseId { get; set; }
        public LORNETIXMessageType[] Errors { get; set; }
    }

    public class LORNETIXLogoutResponse
    {
        public string RequestId { get; set; }
        public bool Success { get; set; }
        public string ResponseId { get; set; }
        public LORNETIXMessageType[] Errors { get; set; }
    }

    /// <summary>
    /// Carries the session data: SessionId plus the user, campus, district and classes. Errors and
    /// Campus stay null unless set, so readers must check them before use.
    /// </summary>
    public class LORNETIXLoginResponse
    {
        public bool AssignmentsAllowed { get; set; }
        public LORNETIXCampus Campus { get; set; }
        public LORNETIXClass[] Classes { get; set; }
        public LORNETIXDistrict District { get; set; }
        public bool ReportingAllowed { get; set; }
        public string RequestId { get; set; }
        public string ResponseId { get; set; }
        public string SessionId { get; set; }
        public bool Success { get; set; }
        public LORNETIXUser User { get; set; }
        public LORNETIXMessageType[] Errors { get; set; }
    }

    public class LORNETIXDistrict
    {
        public string DistrictId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// There is no parameterless constructor, so anything needing one, such as a new() generic
    /// constraint or XmlSerializer, cannot create this type; the same holds for every class below
    /// that declares a constructor.
    /// </summary>
    public class LORNETIXCampus
    {
        public LORNETIXCampus(string i_CampusID, string i_Name, string i_DistrictID)
        {
            CampusID = i_CampusID;
            Name = i_Name;
            DistrictID = i_DistrictID;
        }

        public string CampusID { get; set; }
        public string Name { get; set; }
        public string DistrictID { get; set; }
    }

    public class LORNETIXUser
    {
        public LORNETIXUser(string i_UserID, string i_FirstName, string i_LastName, string i_UserLogin, string i_Password, string i_Email, bool i_Active, string i_Role)
        {
            UserID = i_UserID;
            FirstName = i_FirstName;
            LastName = i_LastName;
            UserLogin = i_UserLogin;
            Password = i_Password;
            Email = i_Email;
            Active = i_Active;
            Role = i_Role;
        }

        public string UserID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserLogin { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// Role is a free string, so nothing limits it to a fixed set of values.
        /// </summary>
        public string Role { get; set; }
    }

    /// <summary>
    /// TeacherID and CampusID are plain strings; nothing ties them to an existing user or campus.
    /// </summary>
    public class LORNETIXClass
    {
        public LORNETIXClass(string i_ClassID, string i_Name, string i_CampusID, string i_TeacherID)
        {
            ClassID = i_ClassID;
            Name = i_Name;
            CampusID = i_CampusID;
            TeacherID = i_TeacherID;
        }

        public string ClassID { get; set; }
        public string Name { get; set; }
        public string CampusID { get; set; }
        public string TeacherID { get; set; }
    }

    /// <summary>
    /// The constructor leaves AnswerIndexes null and PercentCorrect at 0 until they are assigned.
    /// </summary>
    public class LORNETIXAnswer
    {
        public LORNETIXAnswer(string i_AnswerID, string i_QuestionID, string i_AssignmentID, string i_AnswerText)
        {
            AnswerID = i_AnswerID;
            QuestionID = i_QuestionID;
            AssignmentID = i_AssignmentID;
            AnswerText = i_AnswerText;
        }

        public string AnswerID { get; set; }
        public string QuestionID { get; set; }
        public string AssignmentID { get; set; }
        public string AnswerText { get; set; }
        /// <summary>
        /// A List&lt;int&gt;, unlike the int[] arrays in LORNETIXQuestion, so it can grow in place
        /// once it has been assigned.
        /// </summary>
        public List<int> AnswerIndexes { get; set; }
        public int PercentCorrect { get; set; }
    }

    public class LORNETIXAssignment
    {
        /// <summary>
        /// Only the ids and the two times come from the constructor. Status starts at
        /// AssignmentStatusType's zero value, and ResponseDocumentID and AssignmentHistory start
        /// null. Nothing checks that BeginTime precedes DueTime.
        /// </summary>
        public LORNETIXAssignment(string i_AssignmentID, string i_TaskID, string i_ClassID, string i_StudentID, DateTime i_BeginTime, DateTime i_DueTime)
        {
            AssignmentID = i_AssignmentID;
            TaskID = i_TaskID;
            ClassID = i_ClassID;
            StudentID = i_StudentID;
            BeginTime = i_BeginTime;
            DueTime = i_DueTime;
        }

        public string AssignmentID { get; set; }
        public string TaskID { get; set; }
        public string ClassID { get; set; }
        public string StudentID { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime DueTime { get; set; }
        public AssignmentStatusType Status { get; set; }
        public string ResponseDocumentID { get; set; }
        public LORNETIXAssignmentHistory AssignmentHistory { get; set; }
    }

    public class LORNETIXAssignmentHistory
    {
        /// <summary>
        /// AssignmentLogStatus is a string, while LORNETIXAssignment.Status is an
        /// AssignmentStatusType enum.
        /// </summary>
        public LORNETIXAssignmentHistory(string i_AssignmentID, string i_CreatedAuthorID, DateTime i_CreatedTime, string i_LastModifiedAuthorID, DateTime i_LastModifiedTime, DateTime i_StatusChangedTime, string i_AssignmentLogStatus)
        {
            AssignmentID = i_AssignmentID;
            CreatedAuthorID = i_CreatedAuthorID;
            CreatedTime = i_CreatedTime;
            LastModifiedAuthorID = i_LastModifiedAuthorID;
            LastModifiedTime = i_LastModifiedTime;
            StatusChangedTime = i_StatusChangedTime;
            AssignmentLogStatus = i_AssignmentLogStatus;
        }

        public string AssignmentID { get; set; }
        public string CreatedAuthorID { get; set; }
        public DateTime CreatedTime { get; set; }
        public string LastModifiedAuthorID { get; set; }
        public DateTime LastModifiedTime { get; set; }
        public DateTime StatusChangedTime { get; set; }
        public string AssignmentLogStatus { get; set; }
    }

    public class LORNETIXAssignmentLog
    {
        /// <summary>
        /// The i_CreatorID argument is stored in AuthorID; there is no CreatorID property.
        /// </summary>
        public LORNETIXAssignmentLog(string i_AssignmentLogID, string i_AssignmentID, string i_CreatorID, string i_Comments, DateTime i_CreatedTime)
        {
            AssignmentLogID = i_AssignmentLogID;
            AssignmentID = i_AssignmentID;
            AuthorID = i_CreatorID;
            Comments = i_Comments;
            CreatedTime = i_CreatedTime;
        }

        public string AssignmentLogID { get; set; }
        public string AssignmentID { get; set; }
        public string AuthorID { get; set; }
        public string Comments { get; set; }
        public DateTime CreatedTime { get; set; }
    }

    public class LORNETIXDocHistory
    {
        /// <summary>
        /// Only DocumentID is set here. Status, the author ids and the three times keep their
        /// defaults, so an unset time reads as DateTime.MinValue.
        /// </summary>
        public LORNETIXDocHistory(string i_DocumentID)
        {
            DocumentID = i_DocumentID;
        }

        public string DocumentID { get; set; }
        public DocumentStatusType Status { get; set; }
        public string CreatedAuthorID { get; set; }
        public DateTime CreatedTime { get; set; }
        public string LastModifiedAuthorID { get; set; }
        public DateTime LastModifiedTime { get; set; }
        public string PublisherID { get; set; }
        public DateTime PublishedTime { get; set; }
    }

    public class LORNETIXDocInfo
    {
        /// <summary>
        /// Tags, TotalPages, StartingPageNo, WordsPerPage and DocHistory are assigned later, if at
        /// all. Nothing checks the length of WordsPerPage against TotalPages.
        /// </summary>
        public LORNETIXDocInfo(string i_DocumentID, string i_URL, string i_Title)
        {
            DocumentID = i_DocumentID;
            URL = i_URL;
            Title = i_Title;
        }

        public string DocumentID { get; set; }
        public string URL { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string[] Tags { get; set; }
        public bool Published { get; set; }
        public int TotalPages { get; set; }
        public int StartingPageNo { get; set; }
        public int[] WordsPerPage { get; set; }
        public LORNETIXDocHistory DocHistory { get; set; }
    }

    public class LORNETIXQuestion
    {
        /// <summary>
        /// Only the id, Sequence, question text and expected response type come from the
        /// constructor. The choice and answer arrays stay null and Weight stays 0 until assigned.
        /// </summary>
        public LORNETIXQuestion(string i_QuestionID, int i_Sequence, string i_Question, string i_ExpectedResponseType)
        {
            QuestionID = i_QuestionID;
            Sequence = i_Sequence;
            Question = i_Question;
            ExpectedResponseType = i_ExpectedResponseType;
        }

        public string QuestionID { get; set; }
        public int Sequence { get; set; }
        public string Question { get; set; }
        public string ExpectedResponseType { get; set; }
        public string[] RightSideChoices { get; set; }
        public string[] PossibleAnswers { get; set; }
        public int[] CorrectAnswerIndices { get; set; }
        public string CorrectAnswerText { get; set; }
        public int Weight { get; set; }
    }

    public class LORNETIXQuestionMap
    {
        /// <summary>
        /// Questions starts null, so a map built here has no question array until one is assigned.
        /// </summary>
        public LORNETIXQuestionMap(string i_QuestionMapID, string i_DocumentID)
        {
            QuestionMapID = i_QuestionMapID;
            DocumentID = i_DocumentID;
        }

        public string QuestionMapID { get; set; }
        public string DocumentID { get; set; }
        public LORNETIXQuestion[] Questions { get; set; }
    }

    public class LORNETIXTask
    {
        /// <summary>
        /// Only TaskID and Title are set by the constructor. State and ExpectedResponseType are
        /// free strings, and DocumentIDs and QuestionMapID refer to other records by id alone.
        /// </summary>
        public LORNETIXTask(string i_TaskID, string i_Title)
        {
            TaskID = i_TaskID;
            Title = i_Title;
        }

        public string TaskID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string[] Tags { get; set; }
        public string[] DocumentIDs { get; set; }
        public string QuestionMapID { get; set; }
        public string ExpectedResponseType { get; set; }
        public string State { get; set; }
        public LORNETIXTaskHistory TaskHistory { get; set; }
    }

    public class LORNETIXTaskHistory
    {
        /// <summary>
        /// Records only the last modification, unlike LORNETIXDocHistory, which also holds creation
        /// and publishing fields.
        /// </summary>
        public LORNETIXTaskHistory(string i_TaskID, string i_LastModifiedAuthorID, DateTime i_LastModifiedTime)
        {
            TaskID = i_TaskID;
            LastModifiedAuthorID = i_LastModifiedAuthorID;
            LastModifiedTime = i_LastModifiedTime;
        }

        public string TaskID { get; set; }
        public string LastModifiedAuthorID { get; set; }
        public DateTime LastModifiedTime { get; set; }
    }
}
