/*
 * Sends one API method over a long list of values by splitting that list into comma-joined chunks.
 * Each chunk holds at most `portion` items and goes out as its own signed POST. NextDataPortion
 * moves to the next chunk and writes it into the shared parameters under the list's key. Process
 * repeats this, calling OnComplete once for each chunk response, and stops at the first error.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace socialapi.Ok
{
    public class PartialRequest : Request
    {
        private int current_portion;
        private int portion_number;
        private int portion;
        private KeyValuePair<string, string[]> portion_parameter;
        private string current_data_portion;

        public PartialRequest (string methodName, string methodGroup, SortedDictionary<string, string> parameters, KeyValuePair<string, string[]> portion_parameter, int portion)
        {
            MethodName = methodName;
            MethodGroup = methodGroup;
            this.portion = portion;
            this.parameters = parameters;
            current_portion = 0;
            this.portion_parameter = portion_parameter;
            // Number of chunks to send. For example, 250 ids with a portion of 100 gives ceil(2.5)
            // = 3; an empty array gives 0, so Process sends nothing.
            portion_number = Mathf.CeilToInt((float)portion_parameter.Value.Length / (float)portion);
        }

        private string DataPortion
        {
            get {
                // The joined chunk is cached and rebuilt only after NextDataPortion clears it. For
                // example, with current_portion 1, portion 100 and 250 ids it joins indices 100 to
                // 199.
                if(string.IsNullOrEmpty(current_data_portion)) {
                    current_data_portion = string.Empty;
                    int start_index = current_portion * portion;
                    int end_index = (current_portion + 1) * portion;
                    for(int i = start_index; i < end_index && i < portion_parameter.Value.Length; i++) {
                        if(string.IsNullOrEmpty(current_data_portion))
                            current_data_portion += portion_parameter.Value[i];
                        else
                            current_data_portion += "," + portion_parameter.Value[i];
                    }
                }

                return current_data_portion;
            }
        }

        /// <summary>
        /// Getter with side effects. The first call leaves current_portion at 0 because nothing is
        /// cached yet, and each later call moves one chunk forward. The current chunk replaces the
        /// previous value in parameters. With 3 chunks the calls return true, true, true, then
        /// false.
        /// </summary>
        private bool NextDataPortion
        {
            get {
                if(!string.IsNullOrEmpty(current_data_portion))
                    current_portion++;

                if(current_portion < portion_number) {
                    current_data_portion = null;
                    parameters[portion_parameter.Key] = DataPortion;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same signature as Request.Hash, but because the chunk sits in parameters, each chunk's
        /// request gets a different signature.
        /// </summary>
        protected override string Hash {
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

        protected override WWWForm Parameters {
            get {
                WWWForm form = new WWWForm();
                foreach(KeyValuePair<string, string> parameter in parameters) {
                    form.AddField(parameter.Key, parameter.Value);
                }

                form.AddField(PARAM_SIGNATURE, Hash);
                return form;
            }
        }

        public override IEnumerator Process ()
        {
            // Each chunk is awaited before the next is built, so OnComplete may be called many
            // times for one request. An error ends the loop and the remaining chunks are not sent.
            while(NextDataPortion) {
                WWW loader = new WWW(URL, Parameters);
                Debug.Log("[Mobile OK] Processing partial request " + URL);
                yield return loader;
                if(OnComplete != null) {
                    if(!string.IsNullOrEmpty(loader.error)) {
                        OnComplete(false, loader.error);
                        break;
                    } else {
                        OnComplete(true, loader.text);
                    }
                }

                loader.Dispose();
            }
        }
    }
}
