using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using KurzweilWebServices;
using KWSClasses;
using WebServiceProxy.KWSProxy;
using Xunit;

namespace WebServiceProxyTests
{
    public class ClassworkTests : StandInTest
    {
        /// <summary>
        /// Builds a filter list inline; L() with no arguments gives an empty list, which the find
        /// calls treat like null, as the class filter in the task test shows.
        /// </summary>
        private static List<string> L(params string[] i_Items)
        {
            return new List<string>(i_Items);
        }

        /// <summary>
        /// A null result becomes an empty array so Assert.Empty can check that nothing was found;
        /// IDs are sorted so the expected arrays need not follow the server's order.
        /// </summary>
        private static string[] DocIds(KWSDocInfo[] i_Docs)
        {
            return (i_Docs == null) ? new string[0] : i_Docs.Select(d => d.DocumentID).OrderBy(id => id).ToArray();
        }

        private static string[] TaskIds(KWSTask[] i_Tasks)
        {
            return (i_Tasks == null) ? new string[0] : i_Tasks.Select(t => t.TaskID).OrderBy(id => id).ToArray();
        }

        /// <summary>
        /// Unlike DocIds and TaskIds there is no null check, so a null from FindAssignments makes
        /// the test throw instead of comparing as empty.
        /// </summary>
        private static string[] AssignmentIds(KWSAssignment[] i_Assignments)
        {
            return i_Assignments.Select(a => a.AssignmentID).OrderBy(id => id).ToArray();
        }

        /// <summary>
        /// Seeds two assignments. as-1 ties task-frogs to class-reading and student-1, with status
        /// InProgress, a response document and a fixed due time. as-2 ties task-maps to
        /// class-writing and student-3, spans DateTime.MinValue to MaxValue and keeps the default
        /// status. The class, campus and district filters of the task test and the student filters
        /// of the assignment and answer tests find their hits through these two.
        /// </summary>
        private void SaveAssignments(KWSProxy i_Proxy)
        {
            Assert.True(i_Proxy.SaveAssignments(new[]
            {
                new KWSAssignment("as-1", "task-frogs", "class-reading", "student-1", DateTime.MinValue, new DateTime(2026, 12, 20, 15, 0, 0)) { Status = KWSAssignmentStatusType.InProgress, ResponseDocumentID = "doc-answer" },
                new KWSAssignment("as-2", "task-maps", "class-writing", "student-3", DateTime.MinValue, DateTime.MaxValue)
            }));
        }

        /// <summary>
        /// Checks that a saved document comes back field by field with a history, that each
        /// FindDocuments filter narrows the result, and that a later save by another teacher
        /// changes the last-modified author and time. FindDocuments takes IDs, search text, fields
        /// to search, tags, a match flag and author IDs, then a modified-before and a
        /// modified-after time; MaxValue with MinValue sets no time window.
        /// </summary>
        [Fact]
        public void Documents_AreSavedWithTheirHistory_AndFoundByEachFilter()
        {
            KWSProxy teacher = SignedIn();
            // Lower bound for the PublishedTime check, set a second back for slack.
            DateTime start = DateTime.Now.AddSeconds(-1);
            KWSDocInfo frogs = new KWSDocInfo("doc-frogs", "http://docs/frogs", "Life of Frogs") { Description = "Amphibians in ponds", Tags = new[] { "biology", "ponds" }, Published = true, TotalPages = 2, StartingPageNo = 1, WordsPerPage = new[] { 120, 80 } };
            KWSDocInfo rivers = new KWSDocInfo("doc-rivers", "http://docs/rivers", "Rivers") { Description = "Where frogs live", Tags = new[] { "geography" } };
            Assert.True(teacher.SaveDocuments(new[] { frogs, rivers }));
            // A second login saves doc-maps as teacher-2, giving the author and tag filters a
            // document from another owner.
            Assert.True(SignedIn("bhart", "teach-2").SaveDocument(new KWSDocInfo("doc-maps", "http://docs/maps", "Maps") { Tags = new[] { "geography" } }));

            KWSDocInfo found = teacher.FindDocuments(L("doc-frogs"), null, null, null, false, null, DateTime.MaxValue, DateTime.MinValue).Single();
            Assert.Equal(new[] { "http://docs/frogs", "Life of Frogs", "Amphibians in ponds" }, new[] { found.URL, found.Title, found.Description });
            Assert.Equal(new[] { "biology", "ponds" }, found.Tags);
            Assert.Equal(new[] { 120, 80 }, found.WordsPerPage);
            Assert.True(found.Published && (found.TotalPages == 2) && (found.StartingPageNo == 1));
            // Saving with Published = true gives status Published, with teacher-1 as creator, last
            // modifier and publisher; doc-rivers, saved without it, stays Draft with no publisher.
            Assert.Equal(new object[] { DocumentStatusType.Published, "teacher-1", "teacher-1", "teacher-1" },
                         new object[] { found.DocHistory.Status, found.DocHistory.CreatedAuthorID, found.DocHistory.LastModifiedAuthorID, found.DocHistory.PublisherID });
            Assert.InRange(found.DocHistory.PublishedTime, start, DateTime.Now);
            KWSDocHistory draft = teacher.FindDocuments(L("doc-rivers"), null, null, null, false, null, DateTime.MaxValue, DateTime.MinValue).Single().DocHistory;
            Assert.Equal(DocumentStatusType.Draft, draft.Status);
            Assert.Null(draft.PublisherID);

            // Search text ignores case and looks beyond the title: "FROGS" finds doc-frogs by its
            // title and doc-rivers by its description "Where frogs live".
            Assert.Equal(new[] { "doc-frogs", "doc-rivers" }, DocIds(teacher.FindDocuments(null, "FROGS", null, null, false, null, DateTime.MaxValue, DateTime.MinValue)));
            // Limiting the search to the Title field drops doc-rivers, whose match was in its
            // description.
            Assert.Equal(new[] { "doc-frogs" }, DocIds(teacher.FindDocuments(null, "frogs", L("Title"), null, false, null, DateTime.MaxValue, DateTime.MinValue)));
            // With the flag set, "rivers" still finds Rivers but "river" finds nothing, so the
            // flag turns off partial matching.
            Assert.Equal(new[] { "doc-rivers" }, DocIds(teacher.FindDocuments(null, "rivers", null, null, true, null, DateTime.MaxValue, DateTime.MinValue)));
            Assert.Empty(DocIds(teacher.FindDocuments(null, "river", null, null, true, null, DateTime.MaxValue, DateTime.MinValue)));
            // A document matches if it has any one tag in the list: "none" matches nothing, yet
            // both geography documents are found.
            Assert.Equal(new[] { "doc-maps", "doc-rivers" }, DocIds(teacher.FindDocuments(null, null, null, L("geography", "none"), false, null, DateTime.MaxValue, DateTime.MinValue)));
            // Only doc-maps was saved by teacher-2.
            Assert.Equal(new[] { "doc-maps" }, DocIds(teacher.FindDocuments(null, null, null, null, false, L("teacher-2"), DateTime.MaxValue, DateTime.MinValue)));

            // The 50 ms sleep puts the re-save's modified time strictly after saved. The last
            // argument (modified after) then picks out doc-rivers alone, and the one before it
            // (modified before) gives the two untouched documents.
            DateTime saved = DateTime.Now;
            Thread.Sleep(50);
            Assert.True(SignedIn("bhart", "teach-2").SaveDocument(rivers));
            KWSDocInfo changed = teacher.FindDocuments(null, null, null, null, false, null, DateTime.MaxValue, saved).Single();
            // A re-save by another teacher keeps the creator but changes the last modifier.
            Assert.Equal(new[] { "doc-rivers", "teacher-1", "teacher-2" }, new[] { changed.DocumentID, changed.DocHistory.CreatedAuthorID, changed.DocHistory.LastModifiedAuthorID });
            Assert.Equal(new[] { "doc-frogs", "doc-maps" }, DocIds(teacher.FindDocuments(null, null, null, null, false, null, saved, DateTime.MinValue)));
        }

        /// <summary>
        /// Checks a task round trip, each FindTasks filter and deletion. In FindTasks the arguments
        /// after the search text and flag are tags, author, class IDs, campus and district; null
        /// leaves a filter off.
        /// </summary>
        [Fact]
        public void Tasks_AreSavedFoundByEachFilterAndDeleted()
        {
            KWSProxy teacher = SignedIn();
            KWSTask frogs = new KWSTask("task-frogs", "Frog report") { Description = "Write about frogs", Tags = new[] { "biology" }, DocumentIDs = new[] { "doc-frogs" }, QuestionMapID = "qm-1", ExpectedResponseType = "Text", State = "Open" };
            Assert.True(teacher.SaveTasks(new[] { frogs, new KWSTask("task-maps", "Map quiz") { Tags = new[] { "geography" } } }));
            // task-essay from teacher-2 has no assignment, so the author filter finds it but the
            // class, campus and district filters never do.
            Assert.True(SignedIn("bhart", "teach-2").SaveTask(new KWSTask("task-essay", "Essay")));
            // The assignments are what tie task-frogs and task-maps to classes, and through them
            // to campuses and districts.
            SaveAssignments(teacher);

            KWSTask found = teacher.FindTasks(L("task-frogs"), null, null, false, null, null, null, null, null).Single();
            Assert.Equal(new[] { "Frog report", "Write about frogs", "qm-1", "Text", "Open" }, new[] { found.Title, found.Description, found.QuestionMapID, found.ExpectedResponseType, found.State });
            Assert.Equal(new[] { "biology" }, found.Tags);
            Assert.Equal(new[] { "doc-frogs" }, found.DocumentIDs);
            Assert.Equal("teacher-1", found.TaskHistory.LastModifiedAuthorID);

            // "FROG" matches the title "Frog report" despite case, and the empty class list L()
            // acts as no filter.
            Assert.Equal(new[] { "task-frogs" }, TaskIds(teacher.FindTasks(null, "FROG", null, false, null, null, L(), null, null)));
            Assert.Equal(new[] { "task-maps" }, TaskIds(teacher.FindTasks(null, null, null, false, L("geography"), null, null, null, null)));
            Assert.Equal(new[] { "task-essay" }, TaskIds(teacher.FindTasks(null, null, null, false, null, "teacher-2", null, null, null)));
            Assert.Equal(new[] { "task-maps" }, TaskIds(teacher.FindTasks(null, null, null, false, null, null, L("class-writing"), null, null)));
            // task-frogs is found for campus-north and both assigned tasks for district-1;
            // task-essay, with no assignment, is in neither.
            Assert.Equal(new[] { "task-frogs" }, TaskIds(teacher.FindTasks(null, null, null, false, null, null, null, "campus-north", null)));
            Assert.Equal(new[] { "task-frogs", "task-maps" }, TaskIds(teacher.FindTasks(null, null, null, false, null, null, null, null, "district-1")));
            // Compared without sorting, so this check depends on the order in which the server
            // lists the users.
            Assert.Equal(new[] { "teacher-1", "teacher-2" }, teacher.FindUsers(null, null, null, null, true).Select(u => u.UserID));

            // Deleting reports true when the task existed and false once it is gone.
            Assert.True(teacher.DeleteTask("task-maps"));
            Assert.Empty(TaskIds(teacher.FindTasks(L("task-maps"), null, null, false, null, null, null, null, null)));
            Assert.False(teacher.DeleteTask("task-maps"));
        }

        /// <summary>
        /// FindTags takes a district, a campus and a teacher, two flags choosing document tags and
        /// task tags, and a count limit where 0 means no limit. Each tag appears once: biology, on
        /// both a document and a task, is listed a single time.
        /// </summary>
        [Fact]
        public void FindTags_GivesTheDistinctTagsOfDocumentsAndTasks_NarrowedByTeacherAndPlace()
        {
            KWSProxy teacher = SignedIn();
            Assert.True(teacher.SaveDocument(new KWSDocInfo("doc-frogs", "u", "Frogs") { Tags = new[] { "biology", "ponds" } }));
            Assert.True(teacher.SaveTask(new KWSTask("task-frogs", "Frogs") { Tags = new[] { "biology", "reading" } }));
            Assert.True(SignedIn("bhart", "teach-2").SaveDocument(new KWSDocInfo("doc-maps", "u", "Maps") { Tags = new[] { "geography" } }));

            Assert.Equal(new[] { "biology", "geography", "ponds" }, teacher.FindTags(null, null, null, true, false, 0).OrderBy(t => t));
            Assert.Equal(new[] { "biology", "geography", "ponds", "reading" }, teacher.FindTags("district-1", null, null, true, true, 0).OrderBy(t => t));
            Assert.Equal(new[] { "biology", "reading" }, teacher.FindTags(null, null, null, false, true, 0).OrderBy(t => t));
            Assert.Equal(new[] { "geography" }, teacher.FindTags(null, null, "teacher-2", true, true, 0));
            // campus-south gives only the geography tag of doc-maps, which the second teacher
            // saved.
            Assert.Equal(new[] { "geography" }, teacher.FindTags(null, "campus-south", null, true, true, 0));
            // With the limit 2, only two of the four tags come back.
            Assert.Equal(2, teacher.FindTags(null, null, null, true, true, 2).Count);
            // An unknown district gives null rather than an empty list.
            Assert.Null(teacher.FindTags("district-9", null, null, true, true, 0));
        }

        /// <summary>
        /// Checks that a question map keeps every field of its questions, that maps are found by
        /// map ID or by document ID, and that deleting one reports true once and false after.
        /// </summary>
        [Fact]
        public void QuestionMaps_KeepTheirQuestions_AndAreFoundAndDeleted()
        {
            KWSProxy teacher = SignedIn();
            KWSQuestion question = new KWSQuestion("q-1", 1, "Which are amphibians?", "MultipleChoice") { PossibleAnswers = new[] { "frog", "trout", "newt" }, RightSideChoices = new[] { "yes", "no" }, CorrectAnswerIndices = new[] { 0, 2 }, CorrectAnswerText = "frog newt", Weight = 3 };
            Assert.True(teacher.SaveQuestionMap(new KWSQuestionMap("qm-1", "doc-frogs") { Questions = new[] { question } }));
            // qm-2 has no questions and serves only as a second map for the lookup by ID.
            Assert.True(teacher.SaveQuestionMap(new KWSQuestionMap("qm-2", "doc-rivers")));

            KWSQuestion found = teacher.FindQuestionMaps(null, L("doc-frogs")).Single().Questions.Single();
            Assert.Equal(new object[] { "q-1", 1, "Which are amphibians?", "MultipleChoice", "frog newt", 3 },
                         new object[] { found.QuestionID, found.Sequence, found.Question, found.ExpectedResponseType, found.CorrectAnswerText, found.Weight });
            Assert.Equal(new[] { "frog", "trout", "newt" }, found.PossibleAnswers);
            Assert.Equal(new[] { "yes", "no" }, found.RightSideChoices);
            Assert.Equal(new[] { 0, 2 }, found.CorrectAnswerIndices);
            Assert.Equal("doc-rivers", teacher.FindQuestionMaps(L("qm-2"), null).Single().DocumentID);

            Assert.True(teacher.DeleteQuestionMap("qm-1"));
            Assert.Empty(teacher.FindQuestionMaps(L("qm-1"), null));
            Assert.False(teacher.DeleteQuestionMap("qm-1"));
        }

        /// <summary>
        /// Checks an assignment round trip with its history, the FindAssignments filters and
        /// deletion. The arguments are assignment IDs, task IDs, a teacher, student IDs and
        /// statuses, then modified-before and modified-after times.
        /// </summary>
        [Fact]
        public void Assignments_AreSavedWithTheirHistory_FoundByEachFilterAndDeleted()
        {
            KWSProxy teacher = SignedIn();
            SaveAssignments(teacher);

            KWSAssignment found = teacher.FindAssignments(L("as-1"), null, null, null, null, DateTime.MaxValue, DateTime.MinValue).Single();
            Assert.Equal(new object[] { "task-frogs", "class-reading", "student-1", DateTime.MinValue, new DateTime(2026, 12, 20, 15, 0, 0), KWSAssignmentStatusType.InProgress, "doc-answer" },
                         new object[] { found.TaskID, found.ClassID, found.StudentID, found.BeginTime, found.DueTime, found.Status, found.ResponseDocumentID });
            Assert.Equal(new[] { "as-1", "teacher-1", "teacher-1" }, new[] { found.AssignmentHistory.AssignmentID, found.AssignmentHistory.CreatedAuthorID, found.AssignmentHistory.LastModifiedAuthorID });

            // teacher-1 saved both assignments, yet the teacher filter teacher-2 gives as-2, so
            // this filter does not match on the author.
            Assert.Equal(new[] { "as-2" }, AssignmentIds(teacher.FindAssignments(null, null, "teacher-2", null, null, DateTime.MaxValue, DateTime.MinValue)));
            Assert.Equal(new[] { "as-1" }, AssignmentIds(teacher.FindAssignments(null, null, null, L("student-1"), null, DateTime.MaxValue, DateTime.MinValue)));
            // An empty status list filters nothing, so the task filter alone decides.
            Assert.Equal(new[] { "as-2" }, AssignmentIds(teacher.FindAssignments(null, L("task-maps"), null, null, new List<KWSAssignmentStatusType>(), DateTime.MaxValue, DateTime.MinValue)));
            Assert.Equal(new[] { "as-1" }, AssignmentIds(teacher.FindAssignments(null, null, null, null, new List<KWSAssignmentStatusType> { KWSAssignmentStatusType.InProgress }, DateTime.MaxValue, DateTime.MinValue)));
            // Same timing as in the document test: after the sleep, the re-save of as-1 is the
            // only change later than saved.
            DateTime saved = DateTime.Now;
            Thread.Sleep(50);
            Assert.True(teacher.SaveAssignment(found));
            Assert.Equal(new[] { "as-1" }, AssignmentIds(teacher.FindAssignments(null, null, null, null, null, DateTime.MaxValue, saved)));
            Assert.Equal(new[] { "as-2" }, AssignmentIds(teacher.FindAssignments(null, null, null, null, null, saved, DateTime.MinValue)));

            // DeleteAssignments reports false for IDs that are already gone.
            Assert.True(teacher.DeleteAssignments(L("as-1")));
            Assert.Equal(new[] { "as-2" }, AssignmentIds(teacher.FindAssignments(null, null, null, null, null, DateTime.MaxValue, DateTime.MinValue)));
            Assert.False(teacher.DeleteAssignments(L("as-1")));
        }

        /// <summary>
        /// FindAnswers takes student IDs, answer IDs, question IDs and assignment IDs;
        /// FindAssignmentLogs takes assignment IDs and log IDs.
        /// </summary>
        [Fact]
        public void AnswersAndAssignmentLogs_AreSavedAndFoundByEachFilter()
        {
            KWSProxy teacher = SignedIn();
            SaveAssignments(teacher);
            KWSAnswer right = new KWSAnswer("an-1", "q-1", "as-1", "frog and newt") { AnswerIndexes = new List<int> { 0, 2 }, PercentCorrect = 100 };
            Assert.True(teacher.SaveAnswers(new[] { right, new KWSAnswer("an-2", "q-2", "as-2", "trout") }));

            // Answers are found by student through their assignment: an-1 belongs to as-1, which
            // is student-1's.
            KWSAnswer found = teacher.FindAnswers(L("student-1"), null, null, null).Single();
            Assert.Equal(new object[] { "an-1", "q-1", "as-1", "frog and newt", 100 }, new object[] { found.AnswerID, found.QuestionID, found.AssignmentID, found.AnswerText, found.PercentCorrect });
            Assert.Equal(new[] { 0, 2 }, found.AnswerIndexes);
            Assert.Equal("an-2", teacher.FindAnswers(null, null, L("q-2"), null).Single().AnswerID);
            // When two filters are given, both must hold; with no filter, both answers come back.
            Assert.Equal("an-2", teacher.FindAnswers(null, L("an-2"), null, L("as-2")).Single().AnswerID);
            Assert.Equal(2, teacher.FindAnswers(null, null, null, null).Length);

            DateTime created = new DateTime(2026, 12, 21, 9, 30, 0);
            Assert.True(teacher.SaveAssignmentLog(new KWSAssignmentLog("log-1", "as-1", "teacher-1", "Good work", created)));
            Assert.True(teacher.SaveAssignmentLog(new KWSAssignmentLog("log-2", "as-2", "teacher-1", "Late", created)));
            KWSAssignmentLog log = teacher.FindAssignmentLogs(L("as-1"), null).Single();
            Assert.Equal(new object[] { "log-1", "teacher-1", "Good work", created }, new object[] { log.AssignmentLogID, log.AuthorID, log.Comments, log.CreatedTime });
            Assert.Equal("as-2", teacher.FindAssignmentLogs(null, L("log-2")).Single().AssignmentID);
        }

        /// <summary>
        /// Data points go up either as string lists, where the first item is the action and the
        /// rest are its arguments, or as KWSDataPoint objects; m_Server keeps every point it
        /// receives, in order.
        /// </summary>
        [Fact]
        public void DataPoints_ReachTheServer_AndAnEmptyListSendsNothing()
        {
            KWSProxy teacher = SignedIn();
            DateTime time = new DateTime(2026, 12, 22, 10, 0, 0);

            Assert.True(teacher.LogDataPoints(new List<List<string>> { L("OpenDocument", "doc-frogs", "page 1"), L("Close") }));
            Assert.True(teacher.LogDataPoints(new[] { new KWSDataPoint { DataPointID = "dp-1", Action = "Highlight", AssignmentID = "as-1", DocumentID = "doc-frogs", TheTime = time } }));
            // An empty list gives false, and the later count of exactly three points shows that
            // nothing from it reached the server.
            Assert.False(teacher.LogDataPoints(new List<List<string>>()));

            Assert.Equal(new[] { "OpenDocument", "Close", "Highlight" }, m_Server.DataPoints.Select(p => p.Action));
            Assert.Equal(new[] { "doc-frogs", "page 1" }, m_Server.DataPoints[0].Arguments);
            // L("Close") has only the action, so its point has an empty argument list.
            Assert.Empty(m_Server.DataPoints[1].Arguments);
            Assert.Equal(new object[] { "dp-1", "as-1", "doc-frogs", time }, new object[] { m_Server.DataPoints[2].DataPointId, m_Server.DataPoints[2].AssignmentId, m_Server.DataPoints[2].DocumentId, m_Server.DataPoints[2].Time });
        }
    }
}
