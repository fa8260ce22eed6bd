/// <summary>
/// Turns one request into its JSON text and keeps the request's integer index. Every body has the
/// shape {"name":..., "data":...}. The data part is either built from parameters or taken as
/// already-formatted text and inserted unchanged. Requests made from a plain name get index -1,
/// which the answer parser skips.
/// </summary>
public class RequestFormat {
	public const int UNKNOWN_REQUEST = -1;

	public int index { get; private set; }
	public string body { get; private set; }

    public RequestFormat(RequestBehaviour.Requests req, object[] par = null, bool array = false) {
        index = (int)req;
        body = createRequestBody(req.ToString(), par, array);
	}

    public RequestFormat(RequestBehaviour.Requests req, string paramsReadyData) {
        index = (int)req;
        body = createRequestBody(req.ToString(), paramsReadyData);
    }

    public RequestFormat(string requestName, string paramsReadyData) {
        index = UNKNOWN_REQUEST;
        body = createRequestBody(requestName, paramsReadyData);
    }

    #region Private methods
    /// <summary>
    /// Backslashes are doubled before quotes are escaped; in the other order the backslashes added
    /// for quotes would be doubled again.
    /// </summary>
    private static string escapeJson(string value) {
        return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    private static string createRequestBody(string name, string paramsData) {
        return "{\"name\":\"" + name + "\", \"data\":" + paramsData + "}";
    }

    /// <summary>
    /// With isArray the parameters always become a JSON array. Otherwise no parameters give null,
    /// one gives a quoted, escaped string, and two or more give an object.
    /// </summary>
    private static string createRequestBody(string name, object[] par, bool isArray) {
        string data = string.Empty;
        if (isArray) {
            data = getParamsAsArray(par);
        }
        else {
            if (par == null || par.Length == 0) {
                data = "null";
            }
            else if (par.Length == 1) {
                data = "\"" + escapeJson(System.Convert.ToString(par[0])) + "\"";
            }
            else {
                data = getParamsAsObject(par);
            }
        }

        return createRequestBody(name, data);
    }

	//  create JSON representation of parameters ["1","23","45"]
	private static string getParamsAsArray(object[] parameters) {
		string strPar = "[";
		if (parameters != null) {
			for (int i = 0; i < parameters.Length; i++) {
				if (i > 0)
					strPar += ',';
				// Strings are quoted and escaped; other values go in raw, so {1, "a"} becomes
				// [1,"a"].
				if (parameters[i] is string) {
					strPar += "\"" + escapeJson(parameters[i].ToString()) + "\"";
				}
				else {
					strPar += parameters[i].ToString();
				}
			}
		}
		strPar += ']';
		return strPar;
	}

	//  create JSON representation of parameters {"id1": "1", "id2":"2"}
	private static string getParamsAsObject(object[] parameters) {
		string strPar = "{";
		// Reads parameters as alternating key and value. {"id", 5, "n", "x"} gives {"id":"5"
		// ,"n":"x" }: every value is quoted, and only values are escaped.
		for (int i = 0; i < parameters.Length; i += 2) {
			if (i > 0)
				strPar += ',';
			strPar += "\"" + parameters[i].ToString() + "\":";
			strPar += "\"" + escapeJson(parameters[i + 1].ToString()) + "\" ";
		}
		strPar += '}';
		return strPar;
	}
	#endregion
}
