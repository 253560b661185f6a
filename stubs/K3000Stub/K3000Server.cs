// Stand-in for the Kurzweil 3000 (K3000) web service, which cannot be had here: a small SOAP 1.1 server
// on HttpListener. It reads the request element named after the SOAPAction's method with XmlSerializer,
// does the work on its in-memory data (seeded from sample-data.xml) and answers in a SOAP envelope.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using KurzweilWebServices;

namespace K3000Stub
{
    [XmlRoot("SampleData")]
    public class SampleData
    {
        [XmlElement("District")] public List<DistrictType> Districts { get; set; }
        [XmlElement("Campus")] public List<CampusType> Campuses { get; set; }
        [XmlElement("User")] public List<UserType> Users { get; set; }
        [XmlElement("Class")] public List<SampleClass> Classes { get; set; }
    }

    public class SampleClass : ClassType
    {
        public bool Active { get; set; }
        [XmlElement("StudentId")] public List<string> StudentIds { get; set; }
    }

    public class K3000Fault : Exception
    {
        public K3000Fault(MessageTypeEntityType i_EntityType, string i_EntityId, string i_Message)
            : base(i_Message)
        {
            EntityType = i_EntityType;
            EntityId = i_EntityId;
        }

        public MessageTypeEntityType EntityType { get; private set; }
        public string EntityId { get; private set; }
    }

    public class K3000Server : IDisposable
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly SampleData m_Data;
        private readonly Dictionary<Type, XmlSerializer> m_Serializers = new Dictionary<Type, XmlSerializer>();
        private readonly Dictionary<string, string> m_Sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, ClientBlobType> m_ClientBlobs = new Dictionary<string, ClientBlobType>();
        private readonly Dictionary<string, DocumentType> m_Documents = new Dictionary<string, DocumentType>();
        private readonly Dictionary<string, DocumentHistoryType> m_DocumentHistories = new Dictionary<string, DocumentHistoryType>();
        private readonly Dictionary<string, TaskType> m_Tasks = new Dictionary<string, TaskType>();
        private readonly Dictionary<string, TaskHistoryType> m_TaskHistories = new Dictionary<string, TaskHistoryType>();
        private readonly Dictionary<string, QuestionMapType> m_QuestionMaps = new Dictionary<string, QuestionMapType>();
        private readonly Dictionary<string, AssignmentType> m_Assignments = new Dictionary<string, AssignmentType>();
        private readonly Dictionary<string, AssignmentHistoryType> m_AssignmentHistories = new Dictionary<string, AssignmentHistoryType>();
        private readonly Dictionary<string, AnswerType> m_Answers = new Dictionary<string, AnswerType>();
        private readonly Dictionary<string, AssignmentLogType> m_AssignmentLogs = new Dictionary<string, AssignmentLogType>();
        private string m_UserId;

        public K3000Server(string i_Url, string i_DataFile)
        {
            Url = i_Url.TrimEnd('/');
            using (FileStream stream = File.OpenRead(i_DataFile))
            {
                m_Data = (SampleData)new XmlSerializer(typeof(SampleData)).Deserialize(stream);
            }
            m_Listener.Prefixes.Add(Url + "/");
        }

        public string Url { get; private set; }
        public List<DataPointType> DataPoints { get; } = new List<DataPointType>();

        public void Start()
        {
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            m_Listener.Close();
        }

        #region SOAP

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        private XmlSerializer Serializer(Type i_Type)
        {
            XmlSerializer serializer;
            if (!m_Serializers.TryGetValue(i_Type, out serializer))
            {
                XmlRootAttribute root = new XmlRootAttribute(i_Type.Name) { Namespace = K3000Service.ServiceNamespace };
                serializer = new XmlSerializer(i_Type, null, Type.EmptyTypes, root, K3000Service.ServiceNamespace);
                m_Serializers[i_Type] = serializer;
            }
            return serializer;
        }

        private void Handle(HttpListenerContext i_Context)
        {
            string action = (i_Context.Request.Headers["SOAPAction"] ?? "").Trim('"');
            string name = action.Substring(action.LastIndexOf('/') + 1);
            MethodInfo method = GetType().GetMethod(name);
            if ((method == null) || !typeof(ResponseType).IsAssignableFrom(method.ReturnType))
            {
                Console.WriteLine("{0} unknown", action);
                i_Context.Response.StatusCode = 400;
                i_Context.Response.Close();
                return;
            }

            Type requestType = method.GetParameters()[0].ParameterType;
            RequestType request;
            using (XmlReader reader = XmlReader.Create(i_Context.Request.InputStream))
            {
                reader.ReadToFollowing(requestType.Name, K3000Service.ServiceNamespace);
                request = (RequestType)Serializer(requestType).Deserialize(reader);
            }

            ResponseType response;
            try
            {
                if ((name != "Login") && !m_Sessions.TryGetValue(request.SessionId ?? "", out m_UserId))
                    throw new K3000Fault(MessageTypeEntityType.SESSION, request.SessionId, "No live session");
                response = (ResponseType)method.Invoke(this, new object[] { request });
                response.Success = true;
            }
            catch (Exception ex)
            {
                Exception inner = (ex is TargetInvocationException) ? ex.InnerException : ex;
                K3000Fault fault = (inner as K3000Fault) ?? new K3000Fault(MessageTypeEntityType.ENTITY, null, inner.Message);
                response = (ResponseType)Activator.CreateInstance(method.ReturnType);
                response.Errors = new MessageType[] { new MessageType { Code = 1, Description = fault.Message, EntityType = fault.EntityType, EntityId = fault.EntityId } };
            }
            response.RequestId = request.RequestId;
            response.ResponseId = Guid.NewGuid().ToString();
            Console.WriteLine("{0} {1}", name, response.Success ? "ok" : "failed: " + response.Errors[0].Description);

            i_Context.Response.ContentType = "text/xml; charset=utf-8";
            using (XmlWriter writer = XmlWriter.Create(i_Context.Response.OutputStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartElement("soap", "Envelope", SoapNamespace);
                writer.WriteStartElement("soap", "Body", SoapNamespace);
                Serializer(response.GetType()).Serialize(writer, response);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            i_Context.Response.Close();
        }

        #endregion SOAP

        #region Filters

        private static bool IsSet(string[] i_Filter)
        {
            return (i_Filter != null) && (i_Filter.Length > 0);
        }

        private static bool Matches(string[] i_Filter, string i_Value)
        {
            return !IsSet(i_Filter) || i_Filter.Contains(i_Value);
        }

        private static bool Matches(string i_Filter, string i_Value)
        {
            return string.IsNullOrEmpty(i_Filter) || (i_Filter == i_Value);
        }

        private static string[] Ids(string i_Id)
        {
            return string.IsNullOrEmpty(i_Id) ? null : new string[] { i_Id };
        }

        // A space-separated filter of tags matches when the item has any of them.
        private static bool MatchesTags(string i_Filter, string i_Tags)
        {
            return string.IsNullOrEmpty(i_Filter) || i_Filter.Split(' ').Intersect((i_Tags ?? "").Split(' ')).Any();
        }

        // The term is looked for in the named string properties (Title and Description when none are named).
        private static bool MatchesTerm(object i_Item, string i_Fields, string i_Term, bool i_ExactMatch)
        {
            if (string.IsNullOrEmpty(i_Term))
                return true;
            string[] fields = string.IsNullOrEmpty(i_Fields) ? new string[] { "Title", "Description" } : i_Fields.Split(' ');
            return fields.Select(f => i_Item.GetType().GetProperty(f)?.GetValue(i_Item) as string)
                         .Any(v => (v != null) && (i_ExactMatch ? string.Equals(v, i_Term, StringComparison.OrdinalIgnoreCase)
                                                              : (v.IndexOf(i_Term, StringComparison.OrdinalIgnoreCase) >= 0)));
        }

        private string DistrictOf(string i_CampusId)
        {
            return m_Data.Campuses.Where(c => c.CampusId == i_CampusId).Select(c => c.DistrictId).FirstOrDefault();
        }

        private bool InPlace(SampleClass i_Class, string[] i_CampusIds, string i_DistrictId)
        {
            return Matches(i_CampusIds, i_Class.CampusId) && Matches(i_DistrictId, DistrictOf(i_Class.CampusId));
        }

        private static bool IsMember(SampleClass i_Class, string i_UserId)
        {
            return (i_Class.TeacherId == i_UserId) || i_Class.StudentIds.Contains(i_UserId);
        }

        private static ClassType ToClassType(SampleClass i_Class)
        {
            return new ClassType { ClassId = i_Class.ClassId, Name = i_Class.Name, CampusId = i_Class.CampusId, TeacherId = i_Class.TeacherId };
        }

        private string TeacherOf(string i_ClassId)
        {
            return m_Data.Classes.Where(c => c.ClassId == i_ClassId).Select(c => c.TeacherId).FirstOrDefault();
        }

        private static K3000Fault NotFound(string i_Id)
        {
            return new K3000Fault(MessageTypeEntityType.ENTITY, i_Id, "Not found: " + i_Id);
        }

        #endregion Filters

        #region Session, directory and URL

        public LoginResponse Login(LoginRequest i_Request)
        {
            UserType user = m_Data.Users.FirstOrDefault(u => u.Active && (u.UserLogin == i_Request.UserLogin) && (u.Password == i_Request.Password));
            if (user == null)
                throw new K3000Fault(MessageTypeEntityType.USER, i_Request.UserLogin, "Unknown login or wrong password");

            string sessionId = Guid.NewGuid().ToString();
            m_Sessions[sessionId] = user.UserId;
            SampleClass[] classes = m_Data.Classes.Where(c => IsMember(c, user.UserId)).ToArray();
            CampusType campus = m_Data.Campuses.FirstOrDefault(c => classes.Any(x => x.CampusId == c.CampusId));
            return new LoginResponse
            {
                SessionId = sessionId,
                User = user,
                Classes = classes.Select(ToClassType).ToArray(),
                Campus = campus,
                District = (campus == null) ? null : m_Data.Districts.FirstOrDefault(d => d.DistrictId == campus.DistrictId),
                AssignmentsAllowed = (user.Role == "Teacher") || (user.Role == "Student"),
                ReportingAllowed = (user.Role == "Teacher")
            };
        }

        public LogoutResponse Logout(LogoutRequest i_Request)
        {
            m_Sessions.Remove(i_Request.SessionId);
            return new LogoutResponse();
        }

        public KeepSessionAliveResponse KeepSessionAlive(KeepSessionAliveRequest i_Request)
        {
            return new KeepSessionAliveResponse();
        }

        public GetUrlResponse GetUrl(GetUrlRequest i_Request)
        {
            string query = string.IsNullOrEmpty(i_Request.ClassId) ? "" : "?classId=" + Uri.EscapeDataString(i_Request.ClassId);
            return new GetUrlResponse { Url = Url + "/" + i_Request.UrlType + query };
        }

        public FindClassesResponse FindClasses(FindClassesRequest i_Request)
        {
            return new FindClassesResponse
            {
                Classes = m_Data.Classes.Where(c => Matches(i_Request.ClassIds, c.ClassId) && Matches(i_Request.TeacherIds, c.TeacherId)
                                                    && InPlace(c, i_Request.CampusIds, i_Request.DistrictId) && (!i_Request.ActiveOnly || c.Active))
                                        .Select(ToClassType).ToArray()
            };
        }

        public FindCampusesResponse FindCampuses(FindCampusesRequest i_Request)
        {
            return new FindCampusesResponse
            {
                Campuses = m_Data.Campuses.Where(c => Matches(i_Request.CampusIds, c.CampusId) && Matches(i_Request.DistrictId, c.DistrictId)).ToArray()
            };
        }

        // By class: the teacher and the enrolled students; by campus and district: through those classes.
        public FindUsersResponse FindUsers(FindUsersRequest i_Request)
        {
            bool byClass = IsSet(i_Request.ClassIds) || IsSet(i_Request.CampusIds) || !string.IsNullOrEmpty(i_Request.DistrictId);
            SampleClass[] classes = m_Data.Classes.Where(c => Matches(i_Request.ClassIds, c.ClassId) && InPlace(c, i_Request.CampusIds, i_Request.DistrictId)).ToArray();
            return new FindUsersResponse
            {
                Users = m_Data.Users.Where(u => Matches(i_Request.UserIds, u.UserId)
                                                && (!byClass || classes.Any(c => IsMember(c, u.UserId)))
                                                && (!i_Request.TaskAuthorsOnly || m_TaskHistories.Values.Any(h => (h.CreatedAuthorId == u.UserId) || (h.LastModifiedAuthorId == u.UserId))))
                                    .ToArray()
            };
        }

        #endregion Session, directory and URL

        #region Client data

        public FindClientDataResponse FindClientData(FindClientDataRequest i_Request)
        {
            return new FindClientDataResponse
            {
                ClientDataArray = m_ClientBlobs.Values.Select(b => b.ClientData)
                                               .Where(d => Matches(i_Request.EntityIds, d.EntityId) && Matches(i_Request.DataType, d.DataType)
                                                           && (string.IsNullOrEmpty(i_Request.Name) || (i_Request.ExactMatch ? (d.Name == i_Request.Name) : d.Name.Contains(i_Request.Name))))
                                               .ToArray()
            };
        }

        public FindClientBlobsResponse FindClientBlobs(FindClientBlobsRequest i_Request)
        {
            return new FindClientBlobsResponse
            {
                ClientBlobs = (i_Request.ClientDataIds ?? new string[0]).Where(m_ClientBlobs.ContainsKey).Select(id => m_ClientBlobs[id]).ToArray()
            };
        }

        // Adds or replaces each blob by its ClientDataId; one saved with Version -1 is deleted.
        public SaveClientBlobsResponse SaveClientBlobs(SaveClientBlobsRequest i_Request)
        {
            foreach (ClientBlobType blob in i_Request.ClientBlobs)
            {
                if (blob.ClientData.Version == -1)
                    m_ClientBlobs.Remove(blob.ClientData.ClientDataId);
                else
                    m_ClientBlobs[blob.ClientData.ClientDataId] = blob;
            }
            return new SaveClientBlobsResponse();
        }

        #endregion Client data

        #region Documents, tasks and tags

        public SaveDocumentResponse SaveDocument(SaveDocumentRequest i_Request)
        {
            DocumentType document = i_Request.Document;
            DocumentHistoryType history;
            if (!m_DocumentHistories.TryGetValue(document.DocumentId, out history))
                history = new DocumentHistoryType { DocumentId = document.DocumentId, CreatedAuthorId = m_UserId, CreatedTime = DateTime.Now };
            history.LastModifiedAuthorId = m_UserId;
            history.LastModifiedTime = DateTime.Now;
            if (!document.Published)
            {
                history.Status = DocumentStatusType.Draft;
                history.PublisherId = null;
            }
            else if (history.Status != DocumentStatusType.Published)
            {
                history.Status = DocumentStatusType.Published;
                history.PublisherId = m_UserId;
                history.PublishedTime = DateTime.Now;
            }
            m_Documents[document.DocumentId] = document;
            m_DocumentHistories[document.DocumentId] = history;
            return new SaveDocumentResponse();
        }

        public FindDocumentsResponse FindDocuments(FindDocumentsRequest i_Request)
        {
            DocumentType[] documents = m_Documents.Values.Where(d =>
            {
                DocumentHistoryType history = m_DocumentHistories[d.DocumentId];
                return Matches(i_Request.DocumentIds, d.DocumentId) && MatchesTerm(d, i_Request.FieldsToInclude, i_Request.SearchTerm, i_Request.ExactMatch)
                       && MatchesTags(i_Request.Tags, d.Tags) && Matches(i_Request.AuthorIds, history.CreatedAuthorId)
                       && (!i_Request.BeforeModifiedTimeSpecified || (history.LastModifiedTime < i_Request.BeforeModifiedTime))
                       && (!i_Request.AfterModifiedTimeSpecified || (history.LastModifiedTime > i_Request.AfterModifiedTime));
            }).ToArray();
            return new FindDocumentsResponse { Documents = documents, DocumentHistories = documents.Select(d => m_DocumentHistories[d.DocumentId]).ToArray() };
        }

        public SaveTaskResponse SaveTask(SaveTaskRequest i_Request)
        {
            TaskType task = i_Request.Task;
            TaskHistoryType history;
            if (!m_TaskHistories.TryGetValue(task.TaskId, out history))
                history = new TaskHistoryType { TaskId = task.TaskId, CreatedAuthorId = m_UserId, CreatedTime = DateTime.Now };
            history.LastModifiedAuthorId = m_UserId;
            history.LastModifiedTime = DateTime.Now;
            m_Tasks[task.TaskId] = task;
            m_TaskHistories[task.TaskId] = history;
            return new SaveTaskResponse();
        }

        // By classes: the tasks that have an assignment in one of them; by campus and district through those classes.
        public FindTasksResponse FindTasks(FindTasksRequest i_Request)
        {
            bool byClass = IsSet(i_Request.ClassIds) || !string.IsNullOrEmpty(i_Request.CampusId) || !string.IsNullOrEmpty(i_Request.DistrictId);
            TaskType[] tasks = m_Tasks.Values.Where(t => Matches(i_Request.TaskIds, t.TaskId)
                                                         && MatchesTerm(t, i_Request.FieldsToInclude, i_Request.SearchTerm, i_Request.ExactMatch)
                                                         && MatchesTags(i_Request.Tags, t.Tags) && Matches(i_Request.AuthorId, m_TaskHistories[t.TaskId].CreatedAuthorId)
                                                         && (!byClass || m_Assignments.Values.Any(a => (a.TaskId == t.TaskId) && m_Data.Classes.Any(c => (c.ClassId == a.ClassId)
                                                                 && Matches(i_Request.ClassIds, c.ClassId) && InPlace(c, Ids(i_Request.CampusId), i_Request.DistrictId)))))
                                             .ToArray();
            return new FindTasksResponse { Tasks = tasks, TaskHistories = tasks.Select(t => m_TaskHistories[t.TaskId]).ToArray() };
        }

        public DeleteTaskResponse DeleteTask(DeleteTaskRequest i_Request)
        {
            if (!m_Tasks.Remove(i_Request.TaskId ?? ""))
                throw NotFound(i_Request.TaskId);
            m_TaskHistories.Remove(i_Request.TaskId);
            return new DeleteTaskResponse();
        }

        // The distinct tags of the documents and/or tasks whose author is the teacher, teaching in the campus and district.
        public FindTagsResponse FindTags(FindTagsRequest i_Request)
        {
            IEnumerable<KeyValuePair<string, string>> items = new KeyValuePair<string, string>[0];
            if (i_Request.IncludeDocuments)
                items = items.Concat(m_Documents.Values.Select(d => new KeyValuePair<string, string>(d.Tags, m_DocumentHistories[d.DocumentId].CreatedAuthorId)));
            if (i_Request.IncludeTasks)
                items = items.Concat(m_Tasks.Values.Select(t => new KeyValuePair<string, string>(t.Tags, m_TaskHistories[t.TaskId].CreatedAuthorId)));
            bool byPlace = !string.IsNullOrEmpty(i_Request.CampusId) || !string.IsNullOrEmpty(i_Request.DistrictId);
            IEnumerable<string> tags = items.Where(i => Matches(i_Request.TeacherId, i.Value)
                                                        && (!byPlace || m_Data.Classes.Any(c => (c.TeacherId == i.Value) && InPlace(c, Ids(i_Request.CampusId), i_Request.DistrictId))))
                                            .SelectMany(i => (i.Key ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                                            .Distinct();
            if (i_Request.MaxSize > 0)
                tags = tags.Take(i_Request.MaxSize);
            return new FindTagsResponse { Tags = string.Join(" ", tags) };
        }

        #endregion Documents, tasks and tags

        #region Question maps

        public SaveQuestionMapResponse SaveQuestionMap(SaveQuestionMapRequest i_Request)
        {
            m_QuestionMaps[i_Request.QuestionMap.QuestionMapId] = i_Request.QuestionMap;
            return new SaveQuestionMapResponse();
        }

        public FindQuestionMapsResponse FindQuestionMaps(FindQuestionMapsRequest i_Request)
        {
            return new FindQuestionMapsResponse
            {
                QuestionMaps = m_QuestionMaps.Values.Where(q => Matches(i_Request.QuestionMapIds, q.QuestionMapId) && Matches(i_Request.DocumentIds, q.DocumentId)).ToArray()
            };
        }

        public DeleteQuestionMapResponse DeleteQuestionMap(DeleteQuestionMapRequest i_Request)
        {
            if (!m_QuestionMaps.Remove(i_Request.QuestionMapId ?? ""))
                throw NotFound(i_Request.QuestionMapId);
            return new DeleteQuestionMapResponse();
        }

        #endregion Question maps

        #region Assignments, answers, logs and data points

        public SaveAssignmentsResponse SaveAssignments(SaveAssignmentsRequest i_Request)
        {
            foreach (AssignmentType assignment in i_Request.Assignments)
            {
                AssignmentHistoryType history;
                if (!m_AssignmentHistories.TryGetValue(assignment.AssignmentId, out history))
                    history = new AssignmentHistoryType { AssignmentId = assignment.AssignmentId, CreatedAuthorId = m_UserId, CreatedTime = DateTime.Now, StatusChangedTime = DateTime.Now };
                else if (m_Assignments[assignment.AssignmentId].Status != assignment.Status)
                    history.StatusChangedTime = DateTime.Now;
                history.LastModifiedAuthorId = m_UserId;
                history.LastModifiedTime = DateTime.Now;
                m_Assignments[assignment.AssignmentId] = assignment;
                m_AssignmentHistories[assignment.AssignmentId] = history;
            }
            return new SaveAssignmentsResponse();
        }

        // By teacher: the teacher of the assignment's class; by time: when it was last modified.
        public FindAssignmentsResponse FindAssignments(FindAssignmentsRequest i_Request)
        {
            AssignmentType[] assignments = m_Assignments.Values.Where(a => Matches(i_Request.AssignmentIds, a.AssignmentId) && Matches(i_Request.TaskIds, a.TaskId)
                                                                           && Matches(i_Request.TeacherId, TeacherOf(a.ClassId)) && Matches(i_Request.StudentIds, a.StudentId)
                                                                           && ((i_Request.States == null) || (i_Request.States.Length == 0) || i_Request.States.Contains(a.Status))
                                                                           && (!i_Request.BeforeModifiedTimeSpecified || (m_AssignmentHistories[a.AssignmentId].LastModifiedTime < i_Request.BeforeModifiedTime))
                                                                           && (!i_Request.AfterModifiedTimeSpecified || (m_AssignmentHistories[a.AssignmentId].LastModifiedTime > i_Request.AfterModifiedTime)))
                                                               .ToArray();
            return new FindAssignmentsResponse { Assignments = assignments, AssignmentHistories = assignments.Select(a => m_AssignmentHistories[a.AssignmentId]).ToArray() };
        }

        public DeleteAssignmentsResponse DeleteAssignments(DeleteAssignmentsRequest i_Request)
        {
            string missing = i_Request.AssignmentIds.FirstOrDefault(id => !m_Assignments.ContainsKey(id));
            if (missing != null)
                throw NotFound(missing);
            foreach (string id in i_Request.AssignmentIds)
            {
                m_Assignments.Remove(id);
                m_AssignmentHistories.Remove(id);
            }
            return new DeleteAssignmentsResponse();
        }

        public SaveAnswersResponse SaveAnswers(SaveAnswersRequest i_Request)
        {
            foreach (AnswerType answer in i_Request.Answers)
                m_Answers[answer.AnswerId] = answer;
            return new SaveAnswersResponse();
        }

        // By student: the student of the answer's assignment.
        public FindAnswersResponse FindAnswers(FindAnswersRequest i_Request)
        {
            return new FindAnswersResponse
            {
                Answers = m_Answers.Values.Where(a => Matches(i_Request.AnswerIds, a.AnswerId) && Matches(i_Request.QuestionIds, a.QuestionId)
                                                      && Matches(i_Request.AssignmentIds, a.AssignmentId)
                                                      && (!IsSet(i_Request.StudentIds) || (m_Assignments.ContainsKey(a.AssignmentId ?? "") && i_Request.StudentIds.Contains(m_Assignments[a.AssignmentId].StudentId))))
                                          .ToArray()
            };
        }

        public SaveAssignmentLogResponse SaveAssignmentLog(SaveAssignmentLogRequest i_Request)
        {
            m_AssignmentLogs[i_Request.AssignmentLog.AssignmentLogId] = i_Request.AssignmentLog;
            return new SaveAssignmentLogResponse();
        }

        public FindAssignmentLogsResponse FindAssignmentLogs(FindAssignmentLogsRequest i_Request)
        {
            return new FindAssignmentLogsResponse
            {
                AssignmentLogs = m_AssignmentLogs.Values.Where(l => Matches(i_Request.AssignmentIds, l.AssignmentId) && Matches(i_Request.AssignmentLogIds, l.AssignmentLogId)).ToArray()
            };
        }

        public LogDataPointsResponse LogDataPoints(LogDataPointsRequest i_Request)
        {
            foreach (DataPointType point in i_Request.DataPoints)
            {
                DataPoints.Add(point);
                Console.WriteLine("DataPoint {0} [{1}] assignment: {2} document: {3} time: {4:o}",
                                  point.Action, string.Join(" ", point.Arguments ?? new string[0]), point.AssignmentId, point.DocumentId, point.Time);
            }
            return new LogDataPointsResponse();
        }

        #endregion Assignments, answers, logs and data points
    }
}
