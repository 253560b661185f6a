/*
 * Converts the WelnemexWebServices response and entity types into the matching LORNETIX classes by
 * copying fields into newly constructed objects; no state is kept between calls. The login, logout
 * and keep-alive converters copy scalar fields and call the entity and message converters only for
 * nested parts that are non-null. Most entity converters have an array variant that allocates an
 * output of the same length and converts element by element, so an empty input gives an empty
 * output. Space-separated strings from the service (tags, answer indexes, correct-answer indexes,
 * words per page) are split on single spaces, and the numeric ones go through
 * LORNETIXUtilities.StringArrayToIntArray. The assignment, document and task array converters take
 * a second history array that is matched to the first by index.
 */
using System.Linq;
using LORNETIXClasses;
using WelnemexWebServices;

namespace WebServiceProxy.LORNETIXProxy
{
    public static class LORNETIXConversionMethods
    {
        /// <summary>
        /// Copies the four message fields one to one. The error is dereferenced directly, so a null
        /// element reaching this method through the array converter throws NullReferenceException.
        /// </summary>
        public static LORNETIXMessageType ToLORNETIXMessageType(this MessageType error)
        {
            LORNETIXMessageType output = new LORNETIXMessageType();
            output.Code = error.Code;
            output.Description = error.Description;
            output.EntityId = error.EntityId;
            output.EntityType = error.EntityType;
            return output;
        }

        /// <summary>
        /// The output length is taken from the input, so a null array throws on Length; this is why
        /// every response converter checks Errors before calling here.
        /// </summary>
        public static LORNETIXMessageType[] ToLORNETIXMessageTypeArray(this MessageType[] errors)
        {
            LORNETIXMessageType[] output = new LORNETIXMessageType[errors.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToLORNETIXMessageType(errors[i]);
            }

            return output;
        }

        public static LORNETIXKeepAliveResponse ToLORNETIXKeepAliveResponse(this KeepSessionAliveResponse i_Response)
        {
            LORNETIXKeepAliveResponse response = new LORNETIXKeepAliveResponse
            {
                RequestId = i_Response.RequestId,
                Success = i_Response.Success,
                ResponseId = i_Response.ResponseId
            };

            // When the service sent no errors, Errors is left at the default of
            // LORNETIXKeepAliveResponse instead of failing inside the array converter.
            if (i_Response.Errors != null)
            {
                response.Errors = ToLORNETIXMessageTypeArray(i_Response.Errors);
            }

            return response;
        }

        /// <summary>
        /// Same shape as the keep-alive conversion: three scalar fields are copied, then Errors is
        /// converted only when it is present.
        /// </summary>
        public static LORNETIXLogoutResponse ToLORNETIXLogoutResponse(this LogoutResponse i_Response)
        {
            LORNETIXLogoutResponse response = new LORNETIXLogoutResponse
            {
                RequestId = i_Response.RequestId,
                Success = i_Response.Success,
                ResponseId = i_Response.ResponseId
            };

            if (i_Response.Errors != null)
            {
                response.Errors = ToLORNETIXMessageTypeArray(i_Response.Errors);
            }

            return response;
        }

        public static LORNETIXLoginResponse ToLORNETIXLoginResponse(this LoginResponse i_Response)
        {
            // Each nested part is null-checked inline, so a response without Campus, Classes,
            // District or User still converts and those properties stay null. The flags, ids and
            // Success are copied as they are.
            LORNETIXLoginResponse response = new LORNETIXLoginResponse
            {
                AssignmentsAllowed = i_Response.AssignmentsAllowed,
                Campus = i_Response.Campus != null ? TOKWSCampus(i_Response.Campus) : null,
                Classes = i_Response.Classes != null ? i_Response.Classes.ToLORNETIXClassArray() : null,
                District = i_Response.District != null ? TOKWSDistrict(i_Response.District) : null,
                ReportingAllowed = i_Response.ReportingAllowed,
                RequestId = i_Response.RequestId,
                ResponseId = i_Response.ResponseId,
                SessionId = i_Response.SessionId,
                Success = i_Response.Success,
                User = i_Response.User != null ? i_Response.User.ToLORNETIXUser() : null
            };

            if (i_Response.Errors != null)
            {
                response.Errors = ToLORNETIXMessageTypeArray(i_Response.Errors);
            }

            return response;
        }

        /// <summary>
        /// Despite its prefix, this returns a LORNETIXCampus built from the campus id, name and
        /// district id. The arguments are positional, so they must follow the order of the
        /// constructor's parameters.
        /// </summary>
        public static LORNETIXCampus TOKWSCampus(this CampusType i_Campus)
        {
            LORNETIXCampus output = new LORNETIXCampus(
                        i_Campus.CampusId,
                        i_Campus.Name,
                        i_Campus.DistrictId);

            return output;
        }

        /// <summary>
        /// Converts each element through TOKWSCampus. Both the array and every element must be
        /// non-null.
        /// </summary>
        public static LORNETIXCampus[] ToLORNETIXCampusArray(this CampusType[] i_Campuses)
        {
            LORNETIXCampus[] output = new LORNETIXCampus[i_Campuses.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = TOKWSCampus(i_Campuses[i]);
            }

            return output;
        }

        /// <summary>
        /// Unlike the other converters, this fills the district through an object initializer
        /// rather than a constructor, so only DistrictId and Name are set.
        /// </summary>
        public static LORNETIXDistrict TOKWSDistrict(this DistrictType i_District)
        {
            LORNETIXDistrict district = new LORNETIXDistrict
            {
                DistrictId = i_District.DistrictId,
                Name = i_District.Name
            };

            return district;
        }

        /// <summary>
        /// All eight user fields are passed positionally. Swapping two arguments of the same type
        /// here would compile but store the values in the wrong places.
        /// </summary>
        public static LORNETIXUser ToLORNETIXUser(this UserType i_User)
        {
            LORNETIXUser user = new LORNETIXUser(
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

        /// <summary>
        /// Converts each element through ToLORNETIXUser. A null element throws when its fields are
        /// read.
        /// </summary>
        public static LORNETIXUser[] ToLORNETIXUserArray(this UserType[] i_Users)
        {
            LORNETIXUser[] output = new LORNETIXUser[i_Users.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToLORNETIXUser(i_Users[i]);
            }

            return output;
        }

        /// <summary>
        /// Builds the class from its id, name, campus id and teacher id, in the constructor's
        /// parameter order.
        /// </summary>
        public static LORNETIXClass ToLORNETIXClass(this ClassType i_Class)
        {
            LORNETIXClass output = new LORNETIXClass(
                        i_Class.ClassId,
                        i_Class.Name,
                        i_Class.CampusId,
                        i_Class.TeacherId);

            return output;
        }

        public static LORNETIXClass[] ToLORNETIXClassArray(this ClassType[] i_Classes)
        {
            LORNETIXClass[] output = new LORNETIXClass[i_Classes.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToLORNETIXClass(i_Classes[i]);
            }

            return output;
        }

        public static LORNETIXAnswer ToLORNETIXAnswer(this AnswerType i_Answer)
        {
            LORNETIXAnswer answer = new LORNETIXAnswer(i_Answer.AnswerId, i_Answer.QuestionId, i_Answer.AssignmentId, i_Answer.AnswerText);
            // AnswerIndexes arrives as one space-separated string. For example, "0 2" splits into
            // "0" and "2", which StringArrayToIntArray converts and ToList turns into a list. A
            // null or empty string leaves AnswerIndexes at its default.
            if (!string.IsNullOrEmpty(i_Answer.AnswerIndexes))
            {
                string[] answerIndexesStringArray = i_Answer.AnswerIndexes.Split(' ');
                answer.AnswerIndexes = LORNETIXUtilities.StringArrayToIntArray(answerIndexesStringArray).ToList();
            }

            // PercentCorrect is copied whether or not indexes were present.
            answer.PercentCorrect = i_Answer.PercentCorrect;
            return answer;
        }

        public static LORNETIXAnswer[] ToLORNETIXAnswerArray(this AnswerType[] i_Answers)
        {
            LORNETIXAnswer[] output = new LORNETIXAnswer[i_Answers.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToLORNETIXAnswer(i_Answers[i]);
            }

            return output;
        }

        public static LORNETIXAssignment ToLORNETIXAssignment(this AssignmentType i_Assignment, AssignmentHistoryType i_AssignmentHistory)
        {
            // ResponseDocumentID is assigned only for a non-empty id, so an empty string from the
            // service does not overwrite the default.
            LORNETIXAssignment output = new LORNETIXAssignment(i_Assignment.AssignmentId, i_Assignment.TaskId, i_Assignment.ClassId, i_Assignment.StudentId, i_Assignment.BeginTime, i_Assignment.DueTime);
            output.Status = i_Assignment.Status;
            if (!string.IsNullOrEmpty(i_Assignment.ResponseDocumentId))
            {
                output.ResponseDocumentID = i_Assignment.ResponseDocumentId;
            }

            // A null history is allowed; AssignmentHistory then keeps its default.
            if (i_AssignmentHistory != null)
            {
                output.AssignmentHistory = ToLORNETIXAssignmentHistory(i_AssignmentHistory);
            }

            return output;
        }

        /// <summary>
        /// Assignments and histories are paired by position. The history array must be non-null and
        /// at least as long as the assignment array, or the loop throws IndexOutOfRangeException.
        /// Individual history entries may be null.
        /// </summary>
        public static LORNETIXAssignment[] ToLORNETIXAssignmentArray(this AssignmentType[] i_Assignments, AssignmentHistoryType[] i_AssignmentHistories)
        {
            LORNETIXAssignment[] output = new LORNETIXAssignment[i_Assignments.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToLORNETIXAssignment(i_Assignments[i], i_AssignmentHistories[i]);
            }

            return output;
        }

        public static LORNETIXAssignmentHistory ToLORNETIXAssignmentHistory(this AssignmentHistoryType i_AssignmentHistoryType)
        {
            // Seven history fields are passed positionally, including three timestamps whose order
            // must match the constructor's parameters.
            LORNETIXAssignmentHistory assignmentHistory = new LORNETIXAssignmentHistory(i_AssignmentHistoryType.AssignmentId, i_AssignmentHistoryType.CreatedAuthorId, i_AssignmentHistoryType.CreatedTime, i_AssignmentHistoryType.LastModifiedAuthorId, i_AssignmentHistoryType.LastModifiedTime, i_AssignmentHistoryType.StatusChangedTime, i_AssignmentHistoryType.AssignmentLogStatus);
            return assignmentHistory;
        }

        public static LORNETIXAssignmentLog ToLORNETIXAssignmentLog(this AssignmentLogType i_AssignmentLog)
        {
            // Copies the log id, assignment id, creator, comments and creation time through the
            // constructor.
            LORNETIXAssignmentLog output = new LORNETIXAssignmentLog(
                i_AssignmentLog.AssignmentLogId,
                i_AssignmentLog.AssignmentId,
                i_AssignmentLog.CreatorId,
                i_AssignmentLog.Comments,
                i_AssignmentLog.CreatedTime);

            return output;
        }

        public static LORNETIXAssignmentLog[] ToLORNETIXAssignmentLogArray(this AssignmentLogType[] i_AssignmentLogs)
        {
            LORNETIXAssignmentLog[] output = new LORNETIXAssignmentLog[i_AssignmentLogs.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToLORNETIXAssignmentLog(i_AssignmentLogs[i]);
            }

            return output;
        }

        public static LORNETIXDocHistory ToLORNETIXDocHistory(this DocumentHistoryType i_DocHistoryType)
        {
            // Status and the author and time fields are always copied.
            LORNETIXDocHistory docHistory = new LORNETIXDocHistory(i_DocHistoryType.DocumentId);
            docHistory.Status = i_DocHistoryType.Status;
            docHistory.CreatedAuthorID = i_DocHistoryType.CreatedAuthorId;
            docHistory.CreatedTime = i_DocHistoryType.CreatedTime;
            docHistory.LastModifiedAuthorID = i_DocHistoryType.LastModifiedAuthorId;
            docHistory.LastModifiedTime = i_DocHistoryType.LastModifiedTime;
            // The publisher id and published time are copied only for Published, Archived or
            // Banked documents. For any other status they keep the defaults of LORNETIXDocHistory,
            // even if the service filled them in.
            if (i_DocHistoryType.Status == DocumentStatusType.Published || i_DocHistoryType.Status == DocumentStatusType.Archived
                 || i_DocHistoryType.Status == DocumentStatusType.Banked)
            {
                docHistory.PublisherID = i_DocHistoryType.PublisherId;
                docHistory.PublishedTime = i_DocHistoryType.PublishedTime;
            }

            return docHistory;
        }

        public static LORNETIXDocInfo ToLORNETIXDocInfo(this DocumentType i_DocType, DocumentHistoryType i_DocHistoryType)
        {
            LORNETIXDocInfo docInfo = new LORNETIXDocInfo(i_DocType.DocumentId, i_DocType.URL, i_DocType.Title);
            docInfo.Description = i_DocType.Description;
            // Tags are split on single spaces. A null or empty string leaves Tags unset rather
            // than producing an array with one empty string.
            if (!string.IsNullOrEmpty(i_DocType.Tags))
            {
                docInfo.Tags = i_DocType.Tags.Split(' ');
            }

            docInfo.Published = i_DocType.Published;
            docInfo.TotalPages = i_DocType.TotalPages;
            docInfo.StartingPageNo = i_DocType.StartingPageNo;
            // WordsPerPage is also space-separated. For example, "250 300 120" becomes three
            // strings, which StringArrayToIntArray converts into the int array stored on docInfo.
            if (!string.IsNullOrEmpty(i_DocType.WordsPerPage))
            {
                string[] wordsPerPageStringArray = i_DocType.WordsPerPage.Split(' ');
                docInfo.WordsPerPage = LORNETIXUtilities.StringArrayToIntArray(wordsPerPageStringArray);
            }

            if (i_DocHistoryType != null)
            {
                docInfo.DocHistory = ToLORNETIXDocHistory(i_DocHistoryType);
            }

            return docInfo;
        }

        /// <summary>
        /// The loop is bounded by i_Docs.Length, so the history array must be non-null and at least
        /// that long. Its entries may be null, and ToLORNETIXDocInfo then skips DocHistory.
        /// </summary>
        public static LORNETIXDocInfo[] ToLORNETIXDocInfoArray(this DocumentType[] i_Docs, DocumentHistoryType[] i_DocHistories)
        {
            LORNETIXDocInfo[] output = new LORNETIXDocInfo[i_Docs.Length];
            for (int i = 0; i < i_Docs.Length; i++)
            {
                output[i] = ToLORNETIXDocInfo(i_Docs[i], i_DocHistories[i]);
            }

            return output;
        }

        public static LORNETIXQuestion ToLORNETIXQuestion(this QuestionType i_Question)
        {
            LORNETIXQuestion question = new LORNETIXQuestion(
                i_Question.QuestionId,
                i_Question.Sequence,
                i_Question.Question,
                i_Question.ExpectedResponseType);

            // RightSideChoices and PossibleAnswers are assigned by reference from the service
            // object, not converted.
            question.RightSideChoices = i_Question.RightSideChoices;
            question.PossibleAnswers = i_Question.PossibleAnswers;
            // Correct indexes use the same space-separated parsing as answer indexes; a null or
            // empty string leaves CorrectAnswerIndices at its default.
            if (!string.IsNullOrEmpty(i_Question.CorrectAnswerIndexes))
            {
                string[] correctAnswerIndicesStringArray = i_Question.CorrectAnswerIndexes.Split(' ');
                question.CorrectAnswerIndices = LORNETIXUtilities.StringArrayToIntArray(correctAnswerIndicesStringArray);
            }

            // The service field CorrectAnswer maps to CorrectAnswerText, and Weight is copied as
            // it is.
            question.CorrectAnswerText = i_Question.CorrectAnswer;
            question.Weight = i_Question.Weight;
            return question;
        }

        public static LORNETIXQuestion[] ToLORNETIXQuestionArray(this QuestionType[] i_Questions)
        {
            LORNETIXQuestion[] output = new LORNETIXQuestion[i_Questions.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToLORNETIXQuestion(i_Questions[i]);
            }

            return output;
        }

        public static LORNETIXQuestionMap ToLORNETIXQuestionMap(this QuestionMapType i_QuestionMap)
        {
            // Questions is converted only when present; otherwise the map keeps just its id and
            // document id.
            LORNETIXQuestionMap output = new LORNETIXQuestionMap(i_QuestionMap.QuestionMapId, i_QuestionMap.DocumentId);
            if (i_QuestionMap.Questions != null)
            {
                output.Questions = ToLORNETIXQuestionArray(i_QuestionMap.Questions);
            }

            return output;
        }

        public static LORNETIXQuestionMap[] ToLORNETIXQuestionMapArray(this QuestionMapType[] i_QuestionMaps)
        {
            // Converts each map through ToLORNETIXQuestionMap, which converts that map's own
            // question array in turn.
            LORNETIXQuestionMap[] output = new LORNETIXQuestionMap[i_QuestionMaps.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = ToLORNETIXQuestionMap(i_QuestionMaps[i]);
            }

            return output;
        }

        public static LORNETIXTask ToLORNETIXTask(this TaskType i_TaskType, TaskHistoryType i_TaskHistoryType)
        {
            LORNETIXTask task = new LORNETIXTask(i_TaskType.TaskId, i_TaskType.Title);
            task.Description = i_TaskType.Description;
            // This null-or-length check does the same thing as string.IsNullOrEmpty, so an empty
            // Tags string leaves task.Tags unset.
            if (i_TaskType.Tags != null && i_TaskType.Tags.Length > 0)
            {
                task.Tags = i_TaskType.Tags.Split(' ');
            }

            // The document ids are assigned from the service object without conversion.
            task.DocumentIDs = i_TaskType.DocumentIds;
            task.QuestionMapID = i_TaskType.QuestionMapId;
            task.ExpectedResponseType = i_TaskType.ExpectedResponseType;
            task.State = i_TaskType.State;
            // A null task history leaves TaskHistory at its default.
            if (i_TaskHistoryType != null)
            {
                task.TaskHistory = ToLORNETIXTaskHistory(i_TaskHistoryType);
            }

            return task;
        }

        /// <summary>
        /// Tasks and histories are paired by index, with the same rule as the document converter:
        /// the history array must be non-null and at least as long as the task array.
        /// </summary>
        public static LORNETIXTask[] ToLORNETIXTaskArray(this TaskType[] i_Tasks, TaskHistoryType[] i_TaskHistories)
        {
            LORNETIXTask[] output = new LORNETIXTask[i_Tasks.Length];
            for (int i = 0; i < i_Tasks.Length; i++)
            {
                output[i] = ToLORNETIXTask(i_Tasks[i], i_TaskHistories[i]);
            }

            return output;
        }

        public static LORNETIXTaskHistory ToLORNETIXTaskHistory(this TaskHistoryType i_TaskHistoryType)
        {
            // Only the task id and the last-modified author and time are carried over into the
            // history.
            LORNETIXTaskHistory taskHistory = new LORNETIXTaskHistory(i_TaskHistoryType.TaskId, i_TaskHistoryType.LastModifiedAuthorId, i_TaskHistoryType.LastModifiedTime);
            return taskHistory;
        }
    }
}
