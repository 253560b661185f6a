/*
 * Declares the operations one service client offers. They fall into these areas: page info and
 * preferences; find and save calls for classes, assignments, campuses, answers, users, tags,
 * documents and tasks; per-site location, library and network settings; per-user word lists, OCR
 * corrections, voice engines and pronunciations; and per-site toolbar sets. Find methods take
 * several id lists and filters in one call. Most writes return a single bool, so a caller learns
 * only whether the call succeeded, not why it failed. Several areas pair an int version-number
 * read with a read that takes a file name argument, and nothing in the interface fixes the order
 * in which they are called.
 */
using System;
using System.Collections.Generic;
using KWSClasses;

namespace WebServiceProxy
{
    public interface IWebServiceApi
    {
        int ReadPageInfoVersionNumber(string i_UserID);
        bool ReadPageInfo(string i_UserID, string i_PreferencesFileName);
        bool UpdatePageInfo(string i_UserID, string i_PreferencesFileName);
        KWSClass[] FindClasses(List<string> i_ClassIDs, List<string> i_TeacherIDs, List<string> i_CampusIDs, string i_DistrictID, bool i_ActiveOnly);
        /// <summary>
        /// Both DateTime bounds are value types, so every call must pass a concrete value for each;
        /// there is no null to mean that a bound is absent.
        /// </summary>
        KWSAssignment[] FindAssignments(List<string> i_AssignmentIDs, List<string> i_TaskIDs, string i_TeacherID, List<string> i_StudentIDs, List<KWSAssignmentStatusType> i_States, DateTime i_BeforeTime, DateTime i_AfterTime);
        /// <summary>
        /// Array and single-item saves exist side by side for assignments, documents and tasks, and
        /// each returns one bool for the whole call.
        /// </summary>
        bool SaveAssignments(KWSAssignment[] i_Assignments);
        bool SaveAssignment(KWSAssignment i_Assignment);
        /// <summary>
        /// Assignments are deleted by a list of ids, while DeleteTask further down removes one task
        /// per call.
        /// </summary>
        bool DeleteAssignments(List<string> i_AssignmentIDs);
        KWSCampus[] FindCampuses(List<string> i_CampusIDs, string i_DistrictID);
        KWSAnswer[] FindAnswers(List<string> i_StudentIDs, List<string> i_AnswerIDs, List<string> i_QuestionIDs, List<string> i_AssignmentIDs);
        bool SaveAnswers(KWSAnswer[] i_Answers);
        KWSUser[] FindUsers(List<string> i_UserIDs, List<string> i_ClassIDs, List<string> i_CampusIDs, string i_DistrictID, bool i_TaskAuthorsOnly);
        /// <summary>
        /// i_MaxSize is a short, so the largest limit a caller can request is 32767.
        /// </summary>
        List<string> FindTags(string i_DistrictID, string i_CampusID, string i_TeacherID, bool i_InclDocuments, bool i_InclTasks, short i_MaxSize);
        KWSDocInfo[] FindDocuments(List<string> i_DocIDs, string i_SearchTerm, List<string> i_Fields, List<string> i_Tags, bool i_ExactMatch, List<string> i_AuthorIDs, DateTime i_BeforeTime, DateTime i_AfterTime);
        bool SaveDocuments(KWSDocInfo[] i_Documents);
        bool SaveDocument(KWSDocInfo i_Document);
        KWSTask[] FindTasks(List<string> i_TaskIDs, string i_SearchTerm, List<string> i_Fields, bool i_ExactMatch, List<string> i_Tags, string i_AuthorID, List<string> i_ClassIDs, string i_CampusID, string i_DistrictID);
        bool SaveTasks(KWSTask[] i_Tasks);
        bool SaveTask(KWSTask i_Task);
        bool DeleteTask(string i_TaskID);
        string ReadLocation(string i_SiteID);
        /// <summary>
        /// ReadUniversalLib returns a raw short while SetUniversalLib takes
        /// KWSUniversalLibraryType, so moving a value from one to the other needs a cast.
        /// </summary>
        short ReadUniversalLib(string i_SiteID);
        bool SetUniversalLib(string i_SiteID, KWSUniversalLibraryType i_ULType);
        /// <summary>
        /// The bucket name, access key and secret key are set together in one call, but they are
        /// read back separately by the three Read methods below; RemoveNetProperties takes only the
        /// site id.
        /// </summary>
        bool SetNetProperties(string i_SiteID, string i_BucketName, string i_AccessKey, string i_SecretKey);
        bool RemoveNetProperties(string i_SiteID);
        string ReadBucketName(string i_SiteID);
        string ReadAccessKey(string i_SiteID);
        string ReadSecretKey(string i_SiteID);
        bool SetLocation(string i_SiteID, string i_Location);
        bool RemoveLocation(string i_SiteID);
        bool UpdatePreferences(string i_UserID, string i_PreferencesFileName);
        List<string> ReadWordLists(string i_UserID);
        int ReadWordListVersionNumber(string i_UserID, string i_WordList);
        bool ReadWordList(string i_UserID, string i_WordList, string i_WordListFileName);
        bool UpdateWordList(string i_UserID, string i_WordListFileName);
        bool CreateWordList(string i_UserID, string i_WordListFileName);
        bool DeleteWordList(string i_UserID, string i_WordListName);
        bool RenameWordList(string i_UserID, string i_OldWordListName, string i_NewWordListName);
        int ReadOCRCorrectionsVersionNumber(string i_UserID);
        bool ReadOCRCorrections(string i_UserID, string i_OCRCorrectionsFileName);
        bool UpdateOCRCorrections(string i_UserID, string i_OCRCorrectionsFileName);
        List<string> ReadVoiceEngines(string i_UserID);
        int ReadVoiceEngineVersionNumber(string i_UserID, string i_VoiceEngineName);
        bool ReadPronunciations(string i_UserID, string i_VoiceEngineName, string i_VoiceEngineFileName);
        bool UpdatePronunciations(string i_UserID, string i_PronunciationsFileName);
        /// <summary>
        /// Toolbar sets are keyed by site id, while word lists, OCR corrections, voice engines and
        /// preferences are keyed by user id.
        /// </summary>
        List<string> ReadToolbarSets(string i_SiteID);
        bool ReadToolbarSet(string i_SiteID, string i_ToolbarSetName, string i_ToolbarSetFileName);
        bool CreateToolbarSet(string i_SiteID, string i_ToolbarSetName, string i_ToolbarSetFileName);
        bool DeleteToolbarSet(string i_SiteID, string i_ToolbarSetName);
        int ReadPreferencesVersionNumber(string i_UserID);
        bool ReadPreferences(string i_UserID, string i_PreferencesFileName);
    }
}
