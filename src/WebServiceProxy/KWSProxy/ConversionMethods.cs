/*
 * Extension methods that turn the web service's generated types into the program's KWS objects,
 * one method per type plus an array wrapper that converts element by element in the same order.
 * Composite conversions call the single ones. The login response builds its campus, classes,
 * district and user through them, and assignments, documents and tasks pair each item with the
 * history at the same index of a parallel array. Optional parts are guarded by null or empty
 * checks and stay null in the result. Space-separated service strings are split on ' ' and, for
 * number lists, handed to KWSUtilities.StringArrayToIntArray.
 */
using System.Linq;
using KWSClasses;
using KurzweilWebServices;

namespace WebServiceProxy.KWSProxy
{
    public static class KWSConversionMethods
    {
        /// <summary>
        /// error must not be null, because its members are read directly. All four fields are
        /// copied unchanged.
        /// </summary>
        public static KWSMessageType ToKWSMessageType(this MessageType error)
        {
            KWSMessageType output = new KWSMessageType();
            output.Code = error.Code;
            output.Description = error.Description;
            output.EntityId = error.EntityId;
            output.EntityType = error.EntityType;
            return output;
        }

        /// <summary>
        /// Every array converter here follows this pattern. The output has the input's length and
        /// index i comes from index i, so an empty array gives an empty array. A null array, or a
        /// null element, throws, which is why callers check Errors for null first.
        /// </summary>
        public static KWSMessageType[] ToKWSMessageTypeArray(this MessageType[] errors)
        {
            KWSMessageType[] output = new KWSMessageType[errors.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToKWSMessageType(errors[i]);
            }

            return output;
        }

        public static KWSKeepAliveResponse ToKWSKeepAliveResponse(this KeepSessionAliveResponse i_Response)
        {
            KWSKeepAliveResponse response = new KWSKeepAliveResponse
            {
                RequestId = i_Response.RequestId,
                Success = i_Response.Success,
                ResponseId = i_Response.ResponseId
            };

            // Without this check the array converter would throw on a null Errors. The result's
            // Errors stays null rather than becoming an empty array.
            if (i_Response.Errors != null)
            {
                response.Errors = ToKWSMessageTypeArray(i_Response.Errors);
            }

            return response;
        }

        public static KWSLogoutResponse ToKWSLogoutResponse(this LogoutResponse i_Response)
        {
            KWSLogoutResponse response = new KWSLogoutResponse
            {
                RequestId = i_Response.RequestId,
                Success = i_Response.Success,
                ResponseId = i_Response.ResponseId
            };

            if (i_Response.Errors != null)
            {
                response.Errors = ToKWSMessageTypeArray(i_Response.Errors);
            }

            return response;
        }

        /// <summary>
        /// Each nested object is converted only when present, so a response with no campus, class
        /// list, district or user yields nulls there instead of throwing.
        /// </summary>
        public static KWSLoginResponse ToKWSLoginResponse(this LoginResponse i_Response)
        {
            KWSLoginResponse response = new KWSLoginResponse
            {
                AssignmentsAllowed = i_Response.AssignmentsAllowed,
                Campus = i_Response.Campus != null ? TOKWSCampus(i_Response.Campus) : null,
                Classes = i_Response.Classes != null ? i_Response.Classes.ToKWSClassArray() : null,
                District = i_Response.District != null ? TOKWSDistrict(i_Response.District) : null,
                ReportingAllowed = i_Response.ReportingAllowed,
                RequestId = i_Response.RequestId,
                ResponseId = i_Response.ResponseId,
                SessionId = i_Response.SessionId,
                Success = i_Response.Success,
                User = i_Response.User != null ? i_Response.User.ToKWSUser() : null
            };

            if (i_Response.Errors != null)
            {
                response.Errors = ToKWSMessageTypeArray(i_Response.Errors);
            }

            return response;
        }

        /// <summary>
        /// Spelled with an uppercase TO, unlike the other ToKWS methods; callers must use this
        /// spelling.
        /// </summary>
        public static KWSCampus TOKWSCampus(this CampusType i_Campus)
        {
            KWSCampus output = new KWSCampus(
                        i_Campus.CampusId,
                        i_Campus.Name,
                        i_Campus.DistrictId);

            return output;
        }

        public static KWSCampus[] ToKWSCampusArray(this CampusType[] i_Campuses)
        {
            KWSCampus[] output = new KWSCampus[i_Campuses.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = TOKWSCampus(i_Campuses[i]);
            }

            return output;
        }

        public static KWSDistrict TOKWSDistrict(this DistrictType i_District)
        {
            KWSDistrict district = new KWSDistrict
            {
                DistrictId = i_District.DistrictId,
                Name = i_District.Name
            };

            return district;
        }

        /// <summary>
        /// Arguments are positional and mostly strings, so swapping two of them would compile but
        /// silently exchange fields. Keep this order matched to the KWSUser constructor.
        /// </summary>
        public static KWSUser ToKWSUser(this UserType i_User)
        {
            KWSUser user = new KWSUser(
                        i_User.UserId,
                        i_User.FirstName,
                        i_User.LastName,
                        i_User.UserLogin,
                        i_User.Password,
                        i_User.Email,
                        i_User.Active,
                        i_User.Role);

            return user;
        }

        public static KWSUser[] ToKWSUserArray(this UserType[] i_Users)
        {
            KWSUser[] output = new KWSUser[i_Users.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToKWSUser(i_Users[i]);
            }

            return output;
        }

        public static KWSClass ToKWSClass(this ClassType i_Class)
        {
            KWSClass output = new KWSClass(
                        i_Class.ClassId,
                        i_Class.Name,
                        i_Class.CampusId,
                        i_Class.TeacherId);

            return output;
        }

        public static KWSClass[] ToKWSClassArray(this ClassType[] i_Classes)
        {
            KWSClass[] output = new KWSClass[i_Classes.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToKWSClass(i_Classes[i]);
            }

            return output;
        }

        public static KWSAnswer ToKWSAnswer(this AnswerType i_Answer)
        {
            KWSAnswer answer = new KWSAnswer(i_Answer.AnswerId, i_Answer.QuestionId, i_Answer.AssignmentId, i_Answer.AnswerText);
            // For AnswerIndexes "1 3", Split yields {"1","3"}, which goes to StringArrayToIntArray
            // and then into a List. A null or empty string skips this block, leaving AnswerIndexes
            // null.
            if (!string.IsNullOrEmpty(i_Answer.AnswerIndexes))
            {
                string[] answerIndexesStringArray = i_Answer.AnswerIndexes.Split(' ');
                answer.AnswerIndexes = KWSUtilities.StringArrayToIntArray(answerIndexesStringArray).ToList();
            }

            answer.PercentCorrect = i_Answer.PercentCorrect;
            return answer;
        }

        public static KWSAnswer[] ToKWSAnswerArray(this AnswerType[] i_Answers)
        {
            KWSAnswer[] output = new KWSAnswer[i_Answers.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToKWSAnswer(i_Answers[i]);
            }

            return output;
        }

        /// <summary>
        /// i_Assignment must not be null. i_AssignmentHistory may be null, which leaves
        /// AssignmentHistory null.
        /// </summary>
        public static KWSAssignment ToKWSAssignment(this AssignmentType i_Assignment, AssignmentHistoryType i_AssignmentHistory)
        {
            KWSAssignment output = new KWSAssignment(i_Assignment.AssignmentId, i_Assignment.TaskId, i_Assignment.ClassId, i_Assignment.StudentId, i_Assignment.BeginTime, i_Assignment.DueTime);
            output.Status = i_Assignment.Status;
            // An empty ResponseDocumentId is treated like null, so the result holds null for both.
            if (!string.IsNullOrEmpty(i_Assignment.ResponseDocumentId))
            {
                output.ResponseDocumentID = i_Assignment.ResponseDocumentId;
            }

            if (i_AssignmentHistory != null)
            {
                output.AssignmentHistory = ToKWSAssignmentHistory(i_AssignmentHistory);
            }

            return output;
        }

        /// <summary>
        /// Both arrays are read at the same index. i_AssignmentHistories must be non-null and at
        /// least as long as i_Assignments, or an IndexOutOfRangeException is thrown. A null entry
        /// just leaves that assignment without history.
        /// </summary>
        public static KWSAssignment[] ToKWSAssignmentArray(this AssignmentType[] i_Assignments, AssignmentHistoryType[] i_AssignmentHistories)
        {
            KWSAssignment[] output = new KWSAssignment[i_Assignments.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToKWSAssignment(i_Assignments[i], i_AssignmentHistories[i]);
            }

            return output;
        }

        public static KWSAssignmentHistory ToKWSAssignmentHistory(this AssignmentHistoryType i_AssignmentHistoryType)
        {
            KWSAssignmentHistory assignmentHistory = new KWSAssignmentHistory(i_AssignmentHistoryType.AssignmentId, i_AssignmentHistoryType.CreatedAuthorId, i_AssignmentHistoryType.CreatedTime, i_AssignmentHistoryType.LastModifiedAuthorId, i_AssignmentHistoryType.LastModifiedTime, i_AssignmentHistoryType.StatusChangedTime, i_AssignmentHistoryType.AssignmentLogStatus);
            return assignmentHistory;
        }

        /// <summary>
        /// The service's CreatorId is passed as the constructor's i_CreatorID, which
        /// KWSAssignmentLog stores as AuthorID.
        /// </summary>
        public static KWSAssignmentLog ToKWSAssignmentLog(this AssignmentLogType i_AssignmentLog)
        {
            KWSAssignmentLog output = new KWSAssignmentLog(
                i_AssignmentLog.AssignmentLogId,
                i_AssignmentLog.AssignmentId,
                i_AssignmentLog.CreatorId,
                i_AssignmentLog.Comments,
                i_AssignmentLog.CreatedTime);

            return output;
        }

        public static KWSAssignmentLog[] ToKWSAssignmentLogArray(this AssignmentLogType[] i_AssignmentLogs)
        {
            KWSAssignmentLog[] output = new KWSAssignmentLog[i_AssignmentLogs.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToKWSAssignmentLog(i_AssignmentLogs[i]);
            }

            return output;
        }

        public static KWSDocHistory ToKWSDocHistory(this DocumentHistoryType i_DocHistoryType)
        {
            KWSDocHistory docHistory = new KWSDocHistory(i_DocHistoryType.DocumentId);
            docHistory.Status = i_DocHistoryType.Status;
            docHistory.CreatedAuthorID = i_DocHistoryType.CreatedAuthorId;
            docHistory.CreatedTime = i_DocHistoryType.CreatedTime;
            docHistory.LastModifiedAuthorID = i_DocHistoryType.LastModifiedAuthorId;
            docHistory.LastModifiedTime = i_DocHistoryType.LastModifiedTime;
            // Publisher and published time are copied only for Published, Archived or Banked. For
            // Draft they keep null and DateTime.MinValue even if the service filled them.
            if (i_DocHistoryType.Status == DocumentStatusType.Published || i_DocHistoryType.Status == DocumentStatusType.Archived
                 || i_DocHistoryType.Status == DocumentStatusType.Banked)
            {
                docHistory.PublisherID = i_DocHistoryType.PublisherId;
                docHistory.PublishedTime = i_DocHistoryType.PublishedTime;
            }

            return docHistory;
        }

        public static KWSDocInfo ToKWSDocInfo(this DocumentType i_DocType, DocumentHistoryType i_DocHistoryType)
        {
            KWSDocInfo docInfo = new KWSDocInfo(i_DocType.DocumentId, i_DocType.URL, i_DocType.Title);
            docInfo.Description = i_DocType.Description;
            // Tags are split on single spaces. For example, "math grade5" becomes
            // {"math","grade5"}, and two adjacent spaces yield an empty tag between them.
            if (!string.IsNullOrEmpty(i_DocType.Tags))
            {
                docInfo.Tags = i_DocType.Tags.Split(' ');
            }

            // TotalPagesSpecified and StartingPageNoSpecified are not consulted, so a page count
            // the service did not send reads as 0.
            docInfo.Published = i_DocType.Published;
            docInfo.TotalPages = i_DocType.TotalPages;
            docInfo.StartingPageNo = i_DocType.StartingPageNo;
            // Same split-and-parse path as answer indexes. A null or empty string leaves
            // WordsPerPage null.
            if (!string.IsNullOrEmpty(i_DocType.WordsPerPage))
            {
                string[] wordsPerPageStringArray = i_DocType.WordsPerPage.Split(' ');
                docInfo.WordsPerPage = KWSUtilities.StringArrayToIntArray(wordsPerPageStringArray);
            }

            if (i_DocHistoryType != null)
            {
                docInfo.DocHistory = ToKWSDocHistory(i_DocHistoryType);
            }

            return docInfo;
        }

        /// <summary>
        /// Loops over i_Docs.Length and reads i_DocHistories at the same index, so the history
        /// array must be non-null and at least as long. A null entry gives a KWSDocInfo without
        /// DocHistory.
        /// </summary>
        public static KWSDocInfo[] ToKWSDocInfoArray(this DocumentType[] i_Docs, DocumentHistoryType[] i_DocHistories)
        {
            KWSDocInfo[] output = new KWSDocInfo[i_Docs.Length];
            for (int i = 0; i < i_Docs.Length; i++)
            {
                output[i] = ToKWSDocInfo(i_Docs[i], i_DocHistories[i]);
            }

            return output;
        }

        public static KWSQuestion ToKWSQuestion(this QuestionType i_Question)
        {
            KWSQuestion question = new KWSQuestion(
                i_Question.QuestionId,
                i_Question.Sequence,
                i_Question.Question,
                i_Question.ExpectedResponseType);

            // These assign array references, so the KWS question and the service object share the
            // same arrays and a change to an element shows in both.
            question.RightSideChoices = i_Question.RightSideChoices;
            question.PossibleAnswers = i_Question.PossibleAnswers;
            // Same pattern as AnswerIndexes. "0 2" splits into {"0","2"} before parsing, and a
            // null or empty string leaves CorrectAnswerIndices null.
            if (!string.IsNullOrEmpty(i_Question.CorrectAnswerIndexes))
            {
                string[] correctAnswerIndicesStringArray = i_Question.CorrectAnswerIndexes.Split(' ');
                question.CorrectAnswerIndices = KWSUtilities.StringArrayToIntArray(correctAnswerIndicesStringArray);
            }

            question.CorrectAnswerText = i_Question.CorrectAnswer;
            // The service's short Weight widens implicitly to int.
            question.Weight = i_Question.Weight;
            return question;
        }

        public static KWSQuestion[] ToKWSQuestionArray(this QuestionType[] i_Questions)
        {
            KWSQuestion[] output = new KWSQuestion[i_Questions.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToKWSQuestion(i_Questions[i]);
            }

            return output;
        }

        public static KWSQuestionMap ToKWSQuestionMap(this QuestionMapType i_QuestionMap)
        {
            KWSQuestionMap output = new KWSQuestionMap(i_QuestionMap.QuestionMapId, i_QuestionMap.DocumentId);
            // Guards the array converter, which would throw on a null Questions.
            if (i_QuestionMap.Questions != null)
            {
                output.Questions = ToKWSQuestionArray(i_QuestionMap.Questions);
            }

            return output;
        }

        public static KWSQuestionMap[] ToKWSQuestionMapArray(this QuestionMapType[] i_QuestionMaps)
        {
            KWSQuestionMap[] output = new KWSQuestionMap[i_QuestionMaps.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToKWSQuestionMap(i_QuestionMaps[i]);
            }

            return output;
        }

        public static KWSTask ToKWSTask(this TaskType i_TaskType, TaskHistoryType i_TaskHistoryType)
        {
            KWSTask task = new KWSTask(i_TaskType.TaskId, i_TaskType.Title);
            task.Description = i_TaskType.Description;
            // Same effect as the IsNullOrEmpty checks used in the other conversions.
            if (i_TaskType.Tags != null && i_TaskType.Tags.Length > 0)
            {
                task.Tags = i_TaskType.Tags.Split(' ');
            }

            // References the service's array rather than copying it.
            task.DocumentIDs = i_TaskType.DocumentIds;
            task.QuestionMapID = i_TaskType.QuestionMapId;
            task.ExpectedResponseType = i_TaskType.ExpectedResponseType;
            task.State = i_TaskType.State;
            if (i_TaskHistoryType != null)
            {
                task.TaskHistory = ToKWSTaskHistory(i_TaskHistoryType);
            }

            return task;
        }

        /// <summary>
        /// Tasks and histories are paired by index. i_TaskHistories must be non-null and at least
        /// as long as i_Tasks, while a null entry leaves that task without TaskHistory.
        /// </summary>
        public static KWSTask[] ToKWSTaskArray(this TaskType[] i_Tasks, TaskHistoryType[] i_TaskHistories)
        {
            KWSTask[] output = new KWSTask[i_Tasks.Length];
            for (int i = 0; i < i_Tasks.Length; i++)
            {
                output[i] = ToKWSTask(i_Tasks[i], i_TaskHistories[i]);
            }

            return output;
        }

        /// <summary>
        /// Only TaskId and the last-modified pair are taken. CreatedAuthorId and CreatedTime of the
        /// service record are dropped.
        /// </summary>
        public static KWSTaskHistory ToKWSTaskHistory(this TaskHistoryType i_TaskHistoryType)
        {
            KWSTaskHistory taskHistory = new KWSTaskHistory(i_TaskHistoryType.TaskId, i_TaskHistoryType.LastModifiedAuthorId, i_TaskHistoryType.LastModifiedTime);
            return taskHistory;
        }
    }
}
