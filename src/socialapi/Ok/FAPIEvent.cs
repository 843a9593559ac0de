/*
 * Event carrying one reply from the page's social API bridge: the called method name, its result
 * string and the raw parsed data, all read-only after construction.
 */
namespace socialapi.Ok {
    public class FAPIEvent : SimpleEvent {
        string _method;
        string _result;
        object _data;

        public FAPIEvent(string type, string method, string result, object data)
            : base(type) {
                _method = method;
                _result = result;
                _data = data;
        }

        public string Method {
            get { return _method; }
        }

        public string Result {
            get { return _result; }
        }

        public object Data {
            get { return _data; }
        }
    }
}
