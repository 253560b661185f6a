/*
 * Builds a request of type T and gives it a fresh GUID string as RequestId. The session overload
 * builds through the first overload and then sets SessionId, so every request gets a new RequestId
 * whether or not it carries a session.
 */
using System;
using KurzweilWebServices;

namespace WebServiceProxy.KWSProxy
{
    public static class RequestTypeFactory
    {
        public static T New<T>() where T : RequestType, new()
        {
            T request = new T();
            request.RequestId = Guid.NewGuid().ToString();
            return request;
        }

        public static T New<T>(string i_SessionId) where T : RequestType, new()
        {
            T request = New<T>();
            request.SessionId = i_SessionId;
            return request;
        }
    }
}
