/*
 * Builds and sends signed POST calls to the OK REST API. The method group and name form the URL,
 * and the parameters are kept in a SortedDictionary so the signature is built over the keys in
 * sorted order. Process is a coroutine that posts the form and reports success with the response
 * text, or failure with the error, to OnComplete. The static factories create the calls used here,
 * and MobileAPIWrapper.AddRequest runs them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace socialapi.Ok
{
    /// <summary>
    /// isSuccessful is false on a transport error, in which case response holds the error text;
    /// otherwise response is the body.
    /// </summary>
    public delegate void RequestDelegate (bool isSuccessful, string response);

    public class Request
    {
        /// <summary>
        /// Fetches the profiles of many users by splitting the ids into chunks of
        /// USERS_GET_INFO_PORTION, so the handler is called once per chunk.
        /// </summary>
        public static PartialRequest GenericUsersInfo(string[] userIds, RequestDelegate completionHandler)
        {
            PartialRequest res = new PartialRequest(METHOD_NAME_GETINFO, METHOD_GROUP_USERS,
                new SortedDictionary<string, string>() {
                    {PARAM_FIELDS, Request.GENERIC_USER_INFO_FIELDS},
                    {PARAM_APPLICATION_KEY, MobileAPIWrapper.AppKey},
                    {PARAM_ACCESS_TOKEN, MobileAPIWrapper.accessToken},
                },
                new KeyValuePair<string, string[]>(PARAM_USER_IDS, userIds),
                USERS_GET_INFO_PORTION
            );

            res.OnComplete += completionHandler;
            return res;
        }

        public static Request CurrentUserInfo (RequestDelegate completionHandler)
        {
            // The access_token parameter is copied from the static field when the request is
            // built, while Hash reads the static token again each time the form is built.
            Request res = new Request(METHOD_NAME_GET_CURRENT_USER_INFO, METHOD_GROUP_USERS,
                new string[,] {
                    {PARAM_APPLICATION_KEY, MobileAPIWrapper.AppKey},
                    {PARAM_ACCESS_TOKEN, MobileAPIWrapper.accessToken},
                    {PARAM_FIELDS, GENERIC_USER_INFO_FIELDS},
                }
            );

            res.OnComplete += completionHandler;
            return res;
        }

        public static Request CurrentUserFriendsIds (RequestDelegate completionHandler)
        {
            Request res = new Request(METHOD_NAME_GET, METHOD_GROUP_FRIENDS,
                new string[,]{
                    {PARAM_APPLICATION_KEY, MobileAPIWrapper.AppKey},
                    {PARAM_ACCESS_TOKEN, MobileAPIWrapper.accessToken},
                }
            );

            res.OnComplete += completionHandler;
            return res;
        }



        #region Consts
        // groups
        public const string METHOD_GROUP_USERS = "users";
        public const string METHOD_GROUP_FRIENDS = "friends";

        // methods
        public const string METHOD_NAME_GETINFO = "getInfo";
        public const string METHOD_NAME_GET_CURRENT_USER_INFO = "getCurrentUser";
        public const string METHOD_NAME_GET_LOGGED_IN_USER_INFO = "getLoggedInUser";
        public const string METHOD_NAME_GET = "get";

        // parameters
        public const string PARAM_SIGNATURE = "sig";
        public const string PARAM_ACCESS_TOKEN = "access_token";
        public const string PARAM_ERROR = "error";
        public const string PARAM_SESSION_SECRET_KEY = "session_secret_key";
        public const string PARAM_USER_IDS = "uids";
        public const string PARAM_FIELDS = "fields";
        public const string PARAM_APPLICATION_KEY = "application_key";
        public const string PARAM_SESSION_KEY = "session_key";
        public const string PARAM_METHOD = "method";

        /// <summary>
        /// These field names match the keys FetchUserInfo reads from the reply.
        /// </summary>
        public const string GENERIC_USER_INFO_FIELDS = "uid,first_name,last_name,gender,birthday,location,pic_1";

        private const int USERS_GET_INFO_PORTION = 100;
        #endregion
        #region Constructors
        /// <summary>
        /// Each row of the two-column array is one key and value pair. LongLength/2 is the row
        /// count, so a 3x2 array has LongLength 6 and gives 3 entries. A repeated key throws from
        /// SortedDictionary.Add.
        /// </summary>
        public Request (string methodName, string methodGroup, string[,] parameters)
        {
            MethodName = methodName;
            MethodGroup = methodGroup;
            this.parameters = new SortedDictionary<string, string>();
            for(int i = 0; i < parameters.LongLength / 2; i++) {
                this.parameters.Add(parameters[i, 0], parameters[i, 1]);
            }
        }

        /// <summary>
        /// Lets subclasses such as PartialRequest set the name, group and parameters themselves.
        /// </summary>
        protected Request () {}
        #endregion

        public string MethodName {get; set;}
        public string MethodGroup {get; set;}


        /// <summary>
        /// Concatenates "key=value" for every parameter except access_token, in sorted key order
        /// and with no separators. It then appends MD5(accessToken + AppSecret) and returns the
        /// lowercased MD5 of the whole string. For example, {access_token: T, application_key: K,
        /// fields: F} hashes "application_key=Kfields=F" + MD5(T + S).
        /// </summary>
        protected virtual string Hash {
            get {
                // sig format
                // key1=value1.. key7=vaue7 + MD5( access_token + OAUTH_CONSUMER_SECRET_KEY )

                string hashString = string.Empty;

                foreach( KeyValuePair<string,string> parameter in parameters )
                {
                    if( parameter.Key != PARAM_ACCESS_TOKEN )
                        hashString +=  parameter.Key + "=" + parameter.Value;
                }

                hashString += MD5Wrapper.Md5Sum(MobileAPIWrapper.accessToken + MobileAPIWrapper.AppSecret);
                string hash = MD5Wrapper.Md5Sum(hashString).ToLower();
                return hash;
            }
        }




        /// <summary>
        /// The form carries every parameter, including access_token, plus "sig". The signature is
        /// recomputed each time this property is read.
        /// </summary>
        protected virtual WWWForm Parameters {
            get {
                WWWForm form = new WWWForm();
                foreach(KeyValuePair<string, string> parameter in parameters) {
                    form.AddField(parameter.Key, parameter.Value);
                }

                form.AddField(PARAM_SIGNATURE, Hash);
                return form;
            }
        }

        protected string URL {
            get {
                // For example, group "users" and name "getCurrentUser" give
                // .../api/users/getCurrentUser.
                return "https://api.odnoklassniki.ru/api/" + MethodGroup + "/" + MethodName;
            }
        }

        /// <summary>
        /// Sends a single POST. A non-empty WWW error is reported as a failure, and with no
        /// OnComplete handler the result is discarded. The loader is disposed in both cases.
        /// </summary>
        public virtual IEnumerator Process() {
            WWW loader = new WWW(URL, Parameters);

            RtsDebug.Log("Mobile OK", "Processing request " + URL);

            yield return loader;

            if(OnComplete != null) {
                if(!string.IsNullOrEmpty(loader.error)) {
                    OnComplete(false, loader.error);
                } else {
                    OnComplete(true, loader.text);
                }
            }

            loader.Dispose();
        }

        /// <summary>
        /// Multicast delegate; the factories add the caller's handler with +=.
        /// </summary>
        public RequestDelegate OnComplete;
        protected SortedDictionary<string, string> parameters;
    }
}
