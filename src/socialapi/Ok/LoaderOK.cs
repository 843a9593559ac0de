/*
 * Runs one WWW download of a stored URL as a coroutine and keeps the complete and error callbacks
 * for whoever handles the result. When the download finishes, Load passes this loader to the
 * wrapper handler. That handler reads Content and decides which of CompleteHandler or ErrorHandler
 * to call.
 */
using UnityEngine;
using System.Collections;

namespace socialapi.Ok
{
    public class LoaderOk
    {
        public LoaderOk(string urlRequest, SocApiDataDelegate fapiWrapperHandler, SocApiDataDelegate completeHandler, SocApiDataDelegate errorHandler = null )
        {
            _urlRequest = urlRequest;
            _completeHandler = completeHandler;
            _errorHandler = errorHandler;
            _fapiWrapperHandler = fapiWrapperHandler;

        }

        public IEnumerator Load()
        {
            _loader = new WWW(_urlRequest);
            yield return _loader;
            // The wrapper handler gets the loader itself rather than the data, so it is the one
            // that inspects Content.error and Content.text.
            _fapiWrapperHandler(this);
        }

        /// <summary>
        /// Drops the downloaded WWW, the callbacks and the URL. After this, Content,
        /// CompleteHandler and ErrorHandler return null. The wrapper handler passed to the
        /// constructor stays set.
        /// </summary>
        public void Destroy()
        {
            _loader = null;

            _completeHandler = null;
            _errorHandler = null;
            _urlRequest = null;
        }

        public SocApiDataDelegate CompleteHandler {get{return _completeHandler;}}
        public SocApiDataDelegate ErrorHandler {get{return _errorHandler;}}
        public WWW Content {get{return _loader;}}

        #region private variable
        private string _urlRequest;
        private SocApiDataDelegate _completeHandler;
        private SocApiDataDelegate _errorHandler;
        private SocApiDataDelegate _fapiWrapperHandler;
        private WWW _loader;
        #endregion

    }
}
