/*
 * Checks, without any server, the extension methods that turn web service types into LORNETIX
 * client classes. Space-separated strings become arrays: tags, words per page and answer indexes.
 * History arrays are paired with item arrays by position, so an item matched with a null history
 * gets a null history object. Missing values come out null rather than empty, as the bare items
 * show. Whether the publisher fields survive depends on the document's status, tested with Banked
 * and Draft.
 */
using System;
using LORNETIXClasses;
using WebServiceProxy.LORNETIXProxy;
using WelnemexWebServices;
using Xunit;

namespace WebServiceProxyTests
{
    public class LORNETIXConversionTests
    {
        [Fact]
        public void LoginResponse_CarriesUserCampusDistrictClassesAndErrors()
        {
            LoginResponse response = new LoginResponse
            {
                RequestId = "rq", ResponseId = "rs", SessionId = "s", Success = false, AssignmentsAllowed = true,
                User = new UserType { UserId = "u", FirstName = "F", LastName = "L", UserLogin = "log", Password = "pw", Email = "e", Active = true, Role = "Teacher" },
                Campus = new CampusType { CampusId = "c", Name = "North", DistrictId = "d" },
                District = new DistrictType { DistrictId = "d", Name = "Riverside" },
                Classes = new ClassType[] { new ClassType { ClassId = "k", Name = "Reading", CampusId = "c", TeacherId = "u" } },
                Errors = new MessageType[] { new MessageType { Code = 7, Description = "bad", EntityId = "u", EntityType = MessageTypeEntityType.USER } }
            };

            LORNETIXLoginResponse login = response.ToLORNETIXLoginResponse();

            // ReportingAllowed is never set on the response and comes out false.
            Assert.Equal(new object[] { "rq", "rs", "s", false, true, false }, new object[] { login.RequestId, login.ResponseId, login.SessionId, login.Success, login.AssignmentsAllowed, login.ReportingAllowed });
            Assert.Equal(new object[] { "u", "F", "L", "log", "pw", "e", true, "Teacher" },
                         new object[] { login.User.UserID, login.User.FirstName, login.User.LastName, login.User.UserLogin, login.User.Password, login.User.Email, login.User.Active, login.User.Role });
            Assert.Equal(new[] { "c", "North", "d" }, new[] { login.Campus.CampusID, login.Campus.Name, login.Campus.DistrictID });
            Assert.Equal(new[] { "d", "Riverside" }, new[] { login.District.DistrictId, login.District.Name });
            Assert.Equal(new[] { "k", "Reading", "c", "u" }, new[] { login.Classes[0].ClassID, login.Classes[0].Name, login.Classes[0].CampusID, login.Classes[0].TeacherID });
            Assert.Equal(7, login.Errors[0].Code);
            Assert.Equal("bad", login.Errors[0].Description);
            // A response without Errors gives null Errors, and an empty LoginResponse gives a null
            // User, rather than empty objects.
            Assert.Null(new LogoutResponse { Success = true }.ToLORNETIXLogoutResponse().Errors);
            Assert.Null(new LoginResponse().ToLORNETIXLoginResponse().User);
        }

        [Fact]
        public void Document_SplitsTagsAndWordsPerPage_AndSetsPublisherOnlyWhenPublished()
        {
            DateTime created = new DateTime(2026, 1, 2), published = new DateTime(2026, 1, 3);
            // Tags "a b" and WordsPerPage "10 20 30" are split on spaces into ["a", "b"] and [10,
            // 20, 30].
            DocumentType document = new DocumentType { DocumentId = "doc", URL = "http://u", Title = "T", Description = "D", Tags = "a b", Published = true, TotalPages = 3, StartingPageNo = 1, WordsPerPage = "10 20 30" };
            DocumentHistoryType history = new DocumentHistoryType { DocumentId = "doc", Status = DocumentStatusType.Banked, CreatedAuthorId = "au", CreatedTime = created, LastModifiedAuthorId = "m", LastModifiedTime = published, PublisherId = "p", PublishedTime = published };

            // The second document is paired with the null history and has no tags or word counts,
            // so all three come out null.
            LORNETIXDocInfo[] infos = new DocumentType[] { document, new DocumentType { DocumentId = "bare" } }.ToLORNETIXDocInfoArray(new DocumentHistoryType[] { history, null });

            LORNETIXDocInfo info = infos[0];
            Assert.Equal(new[] { "doc", "http://u", "T", "D" }, new[] { info.DocumentID, info.URL, info.Title, info.Description });
            Assert.Equal(new[] { "a", "b" }, info.Tags);
            Assert.Equal(new[] { 10, 20, 30 }, info.WordsPerPage);
            Assert.True(info.Published);
            Assert.Equal(3, info.TotalPages);
            // With status Banked, the publisher ID and published time are kept.
            Assert.Equal(new object[] { "au", created, "m", published, "p", published, DocumentStatusType.Banked },
                         new object[] { info.DocHistory.CreatedAuthorID, info.DocHistory.CreatedTime, info.DocHistory.LastModifiedAuthorID, info.DocHistory.LastModifiedTime, info.DocHistory.PublisherID, info.DocHistory.PublishedTime, info.DocHistory.Status });
            Assert.Null(infos[1].DocHistory);
            Assert.Null(infos[1].Tags);
            Assert.Null(infos[1].WordsPerPage);

            // The same history switched to Draft and converted on its own drops PublisherID to
            // null and PublishedTime to default(DateTime).
            history.Status = DocumentStatusType.Draft;
            LORNETIXDocHistory draft = history.ToLORNETIXDocHistory();
            Assert.Null(draft.PublisherID);
            Assert.Equal(default(DateTime), draft.PublishedTime);
        }

        [Fact]
        public void AssignmentTaskAndLog_KeepTheirHistories()
        {
            DateTime begin = new DateTime(2026, 2, 1), due = new DateTime(2026, 2, 8);
            AssignmentType assignment = new AssignmentType { AssignmentId = "a", TaskId = "t", ClassId = "k", StudentId = "s", BeginTime = begin, DueTime = due, Status = AssignmentStatusType.Submitted, ResponseDocumentId = "r" };
            AssignmentHistoryType history = new AssignmentHistoryType { AssignmentId = "a", CreatedAuthorId = "c", CreatedTime = begin, LastModifiedAuthorId = "m", LastModifiedTime = due, StatusChangedTime = due, AssignmentLogStatus = "open" };

            // Assignments pair with histories by position, as documents do; b, paired with a null
            // history, gets none.
            LORNETIXAssignment[] assignments = new AssignmentType[] { assignment, new AssignmentType { AssignmentId = "b" } }.ToLORNETIXAssignmentArray(new AssignmentHistoryType[] { history, null });

            LORNETIXAssignment result = assignments[0];
            Assert.Equal(new object[] { "a", "t", "k", "s", begin, due, AssignmentStatusType.Submitted, "r" },
                         new object[] { result.AssignmentID, result.TaskID, result.ClassID, result.StudentID, result.BeginTime, result.DueTime, result.Status, result.ResponseDocumentID });
            Assert.Equal(new object[] { "a", "c", begin, "m", due, due, "open" },
                         new object[] { result.AssignmentHistory.AssignmentID, result.AssignmentHistory.CreatedAuthorID, result.AssignmentHistory.CreatedTime, result.AssignmentHistory.LastModifiedAuthorID,
                                        result.AssignmentHistory.LastModifiedTime, result.AssignmentHistory.StatusChangedTime, result.AssignmentHistory.AssignmentLogStatus });
            Assert.Null(assignments[1].AssignmentHistory);

            // Task tags "x y" are split, while DocumentIds, already an array, comes through
            // unchanged.
            LORNETIXTask[] tasks = new TaskType[] { new TaskType { TaskId = "t", Title = "Read", Description = "D", Tags = "x y", DocumentIds = new[] { "doc" }, QuestionMapId = "q", ExpectedResponseType = "Text", State = "Open" } }
                .ToLORNETIXTaskArray(new TaskHistoryType[] { new TaskHistoryType { TaskId = "t", LastModifiedAuthorId = "m", LastModifiedTime = due } });
            Assert.Equal(new object[] { "t", "Read", "D", "q", "Text", "Open" }, new object[] { tasks[0].TaskID, tasks[0].Title, tasks[0].Description, tasks[0].QuestionMapID, tasks[0].ExpectedResponseType, tasks[0].State });
            Assert.Equal(new[] { "x", "y" }, tasks[0].Tags);
            Assert.Equal(new[] { "doc" }, tasks[0].DocumentIDs);
            Assert.Equal(new object[] { "t", "m", due }, new object[] { tasks[0].TaskHistory.TaskID, tasks[0].TaskHistory.LastModifiedAuthorID, tasks[0].TaskHistory.LastModifiedTime });

            // The log's CreatorId becomes AuthorID.
            LORNETIXAssignmentLog log = new AssignmentLogType[] { new AssignmentLogType { AssignmentLogId = "l", AssignmentId = "a", CreatorId = "c", Comments = "ok", CreatedTime = due } }.ToLORNETIXAssignmentLogArray()[0];
            Assert.Equal(new object[] { "l", "a", "c", "ok", due }, new object[] { log.AssignmentLogID, log.AssignmentID, log.AuthorID, log.Comments, log.CreatedTime });
        }

        [Fact]
        public void QuestionMapAndAnswer_TurnIndexesIntoIntegers()
        {
            // CorrectAnswerIndexes "0 2" becomes the integers [0, 2], and CorrectAnswer becomes
            // CorrectAnswerText.
            QuestionType question = new QuestionType { QuestionId = "q", Sequence = 2, Question = "Which?", ExpectedResponseType = "Choice", RightSideChoices = new[] { "r" }, PossibleAnswers = new[] { "x", "y", "z" }, CorrectAnswerIndexes = "0 2", CorrectAnswer = "x z", Weight = 5 };

            // The map "empty" has no questions and is converted alongside the first; only the
            // first map is checked.
            LORNETIXQuestionMap map = new QuestionMapType[] { new QuestionMapType { QuestionMapId = "m", DocumentId = "doc", Questions = new[] { question } }, new QuestionMapType { QuestionMapId = "empty" } }.ToLORNETIXQuestionMapArray()[0];

            LORNETIXQuestion result = map.Questions[0];
            Assert.Equal(new[] { "m", "doc" }, new[] { map.QuestionMapID, map.DocumentID });
            Assert.Equal(new object[] { "q", 2, "Which?", "Choice", "x z", 5 }, new object[] { result.QuestionID, result.Sequence, result.Question, result.ExpectedResponseType, result.CorrectAnswerText, result.Weight });
            Assert.Equal(new[] { 0, 2 }, result.CorrectAnswerIndices);
            Assert.Equal(new[] { "x", "y", "z" }, result.PossibleAnswers);
            Assert.Equal(new[] { "r" }, result.RightSideChoices);

            // AnswerIndexes "1 3" turns into [1, 3]; the answer without indexes gets null.
            LORNETIXAnswer[] answers = new AnswerType[] { new AnswerType { AnswerId = "an", QuestionId = "q", AssignmentId = "a", AnswerText = "t", AnswerIndexes = "1 3", PercentCorrect = 50 }, new AnswerType { AnswerId = "none" } }.ToLORNETIXAnswerArray();
            Assert.Equal(new object[] { "an", "q", "a", "t", 50 }, new object[] { answers[0].AnswerID, answers[0].QuestionID, answers[0].AssignmentID, answers[0].AnswerText, answers[0].PercentCorrect });
            Assert.Equal(new[] { 1, 3 }, answers[0].AnswerIndexes);
            Assert.Null(answers[1].AnswerIndexes);
        }
    }
}
