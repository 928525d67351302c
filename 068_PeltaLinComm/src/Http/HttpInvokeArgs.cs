/*
 * Wraps one HTTP request for an invoked handler. It works out the verb lazily and parses the query
 * string on the first lookup. It parses the body once, on the first body accessor call, into
 * whichever of raw text, a JSON field map and form values the parse flags request. The handler
 * records its outcome through SetError or SetSuccss, which share the error, result and result type
 * fields. InitParseFlag must run before any body accessor, because CheckParsed reads the flags
 * only on its first run.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PeltaLin.Comm.Serialize;

namespace PeltaLin.Comm.Http
{
  public class HttpInvokeArgs
  {
    private IHttpContextWrapper context;
    private HttpMethodAttribute methodAttr;
    private string stringValue;
    private Dictionary<string, List<string>> queryStrings;
    private Dictionary<string, string> formValue;
    private JsonObject jsonFieldValues;

    private HttpMethodType method;

    private Exception error;
    private HttpResultType resultType;
    private object result;

    /// <summary>
    /// Zero means no flag is set, so CheckParsed fills nothing and every body field stays null.
    /// </summary>
    private HttpBodyParseFlag parseFlag = 0;
    private BodyFieldCreator bodyFieldCreator = null;

    /// <summary>
    /// Set only after all requested parts parse without throwing, so a failed parse is retried on
    /// the next body accessor call.
    /// </summary>
    private bool initedParsed = false;

    internal HttpInvokeArgs(IHttpContextWrapper context)
    {
      this.context = context;
    }

    /// <summary>
    /// With null field types no creator is made, and JSON body parsing then runs with a null
    /// ObjectCreator.
    /// </summary>
    internal void InitParseFlag(HttpBodyParseFlag parseFlag, Dictionary<string, Type> bodyFieldTypes)
    {
      this.parseFlag = parseFlag;
      if (bodyFieldTypes != null)
      {
        bodyFieldCreator = new BodyFieldCreator(bodyFieldTypes);
      }
    }

    public HttpMethodType Method
    {
      get
      {
        // None marks the value as not yet resolved; an unrecognised verb is cached as Unknown, so
        // the lookup runs once per instance unless the internal setter resets it.
        if (this.method == HttpMethodType.None)
        {
          var m = context.HttpMethod;

          if (SysUtils.EqualString(m, "GET"))
          {
            method = HttpMethodType.Get;
          }
          else if (SysUtils.EqualString(m, "HEAD"))
          {
            method = HttpMethodType.Head;
          }
          else if (SysUtils.EqualString(m, "POST"))
          {
            method = HttpMethodType.Post;
          }
          else if (SysUtils.EqualString(m, "PUT"))
          {
            method = HttpMethodType.Put;
          }
          else if (SysUtils.EqualString(m, "DELETE"))
          {
            method = HttpMethodType.Delete;
          }
          else if (SysUtils.EqualString(m, "CONNECT"))
          {
            method = HttpMethodType.Connect;
          }
          else if (SysUtils.EqualString(m, "OPTIONS"))
          {
            method = HttpMethodType.Options;
          }
          else if (SysUtils.EqualString(m, "TRACE"))
          {
            method = HttpMethodType.Trace;
          }
          else if (SysUtils.EqualString(m, "PATCH"))
          {
            method = HttpMethodType.Patch;
          }
          else
          {
            method = HttpMethodType.Unknown;
          }
        }

        return method;
      }
      internal set { this.method = value; }
    }

    public HttpMethodAttribute MethodAttr
    {
      get { return methodAttr; }
      internal set { methodAttr = value; }
    }

    public bool IsSuccess
    {
      get { return error == null; }
    }

    public Exception Error
    {
      get { return error; }
    }

    public object Result
    {
      get { return result; }
    }

    public HttpResultType ResultType
    {
      get { return resultType; }
    }

    /// <summary>
    /// Lets a handler's outcome override a caller-supplied type; for example, SetError(X, e)
    /// followed by GetResultType(Y) returns X, but if the stored type is still Default it returns
    /// Y.
    /// </summary>
    public HttpResultType GetResultType(HttpResultType originResultType)
    {
      if (resultType == HttpResultType.Default)
      {
        return originResultType;
      }
      else
      {
        return resultType;
      }
    }

    /// <summary>
    /// Clears any earlier result, so IsSuccess turns false and Result turns null together.
    /// </summary>
    public void SetError(HttpResultType resultType, Exception error)
    {
      this.resultType = resultType;
      this.result = null;
      this.error = error;
    }

    /// <summary>
    /// Clears any earlier error, so a success recorded after SetError makes IsSuccess true again.
    /// </summary>
    public void SetSuccss(HttpResultType resultType, object result)
    {
      this.resultType = resultType;
      this.error = null;
      this.result = result;
    }

    public IHttpContextWrapper Context
    {
      get { return context; }
    }

    /// <summary>
    /// Reads the body at most once per instance, which matters because the request stream may not
    /// be readable twice.
    /// </summary>
    private void CheckParsed()
    {
      if (!this.initedParsed)
      {
        var str = (this.parseFlag & HttpBodyParseFlag.String) == HttpBodyParseFlag.String;
        var json = (this.parseFlag & HttpBodyParseFlag.JsonField) == HttpBodyParseFlag.JsonField;

        if (str)
        {
          this.stringValue = this.context.ReadStringRequestBody();
        }

        if (json)
        {
          var jsonOptions = new JsonSerializeOptions()
          {
            ObjectCreator = this.bodyFieldCreator,
          };
          object p_jsonFieldValues;
          // When both flags are set, the cached text is parsed again rather than the body being
          // read a second time.
          if (str)
          {
            p_jsonFieldValues = JsonSerializer.Deserialize(this.stringValue, jsonOptions);
          }
          else
          {
            p_jsonFieldValues = this.context.ReadJsonRequestBody(jsonOptions);
          }
          // A JSON array or scalar at the top level is rejected, because fields are looked up by
          // name.
          if (!(p_jsonFieldValues is JsonObject))
          {
            throw new Exception("Http内容部分格式错误。");
          }
          this.jsonFieldValues = (JsonObject) p_jsonFieldValues;
        }

        if ((this.parseFlag & HttpBodyParseFlag.Form) == HttpBodyParseFlag.Form)
        {
          // Form parsing reads its text from stringValue, which is only filled when
          // the String flag is set as well; otherwise stringValue is null and Split throws.
          string[] pairs = this.stringValue.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
          Dictionary<string, string> formValue = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
          foreach (var pair in pairs)
          {
            var i = pair.IndexOf('=');
            string k, v;
            // A pair with no '=' or with '=' at position zero keeps the whole pair as both key and
            // value; for example "a=1&b" yields a→"1" and b→"b".
            if (i > 0)
            {
              k = pair.Substring(0, i);
              v = pair.Substring(i + 1);
            }
            else
            {
              k = v = pair;
            }
            // Keys are not URL-decoded and a repeated key keeps its last value, unlike the query
            // string, which keeps every value.
            formValue[k] = HttpUtility.UrlDecode(v);
          }
          this.formValue = formValue;
        }

        this.initedParsed = true;
      }
    }

    public string GetQueryString(string key)
    {
      // The table is built on the first lookup and reused; keys match without regard to case.
      if (queryStrings == null)
      {
        var dicquerystring = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        string querystring = context.RequestUrlQuery;
        if (!string.IsNullOrEmpty(querystring))
        {
          if (querystring.StartsWith("?"))
          {
            querystring = querystring.Substring(1);
          }

          var ss = querystring.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
          foreach (var entry in ss)
          {
            var i = entry.IndexOf('=');
            string k, v;
            // Unlike form parsing, an '=' at position zero is split here, giving an empty key; for
            // example "?a=1&a=2&b" stores a→["1","2"] and b→[""].
            if (i >= 0)
            {
              k = entry.Substring(0, i);
              v = entry.Substring(i + 1);
              v = HttpUtility.UrlDecode(v);
            }
            else
            {
              k = entry;
              v = string.Empty;
            }
            List<string> lst;
            if (!dicquerystring.TryGetValue(k, out lst))
            {
              dicquerystring[k] = lst = new List<string>();
            }
            lst.Add(v);
          }
        }

        queryStrings = dicquerystring;
      }

      List<string> ret;
      queryStrings.TryGetValue(key, out ret);
      // Only the first value of a repeated key is returned, and an absent key gives null rather
      // than an empty string.
      if (ret != null)
      {
        return ret[0];
      }
      else
      {
        return null;
      }
    }

    public string GetBodyString()
    {
      CheckParsed();
      return stringValue;
    }

    /// <summary>
    /// Each call deserializes again into the requested type; without the String flag, it reads JSON
    /// straight from the context instead of the cached text.
    /// </summary>
    public object GetBodyJson(Type type)
    {
      CheckParsed();
      object val;
      if (this.stringValue == null)
      {
        val = this.context.ReadJsonRequestBody(new JsonSerializeOptions() { DefaultType = type });
      }
      else
      {
        val = JsonSerializer.Deserialize(stringValue, new JsonSerializeOptions() { DefaultType = type });
      }
      return val;
    }

    /// <summary>
    /// Field values take their types from the field type map given to InitParseFlag through
    /// BodyFieldCreator; an absent field gives null.
    /// </summary>
    public object GetBodyJsonField(String field)
    {
      CheckParsed();
      object val;
      this.jsonFieldValues.TryGetValue(field, out val);
      return val;
    }

    /// <summary>
    /// Lookup ignores case, and the value has already been URL-decoded.
    /// </summary>
    public string GetBodyFormValue(string name)
    {
      CheckParsed();
      string val;
      this.formValue.TryGetValue(name, out val);
      return val;
    }

    /// <summary>
    /// Makes every JSON object in the body a JsonObject, and gives a property a declared type when
    /// its name appears in the field type map.
    /// </summary>
    class BodyFieldCreator : IJsonObjectCreator
    {
      private Dictionary<string, Type> dicFieldTypes;

      public BodyFieldCreator(Dictionary<string, Type> fieldTypes)
      {
        dicFieldTypes = fieldTypes;
      }

      /// <summary>
      /// Returns no custom array, so array construction is left to the serializer's own handling.
      /// </summary>
      public IJsonArray CreateArray(Type arrayType)
      {
        return null;
      }

      public object CreateObject(Type objectType)
      {
        return new JsonObject();
      }

      /// <summary>
      /// Leaves the element creator and type unchanged, so array elements use the serializer's
      /// defaults.
      /// </summary>
      public void GetElementCreator(int index, ref IJsonObjectCreator elemCreator, ref Type elemType)
      {

      }

      /// <summary>
      /// Names missing from the map keep whatever property type the serializer passed in.
      /// </summary>
      public void GetPropertyCreator(string propName, ref IJsonObjectCreator propCreator, ref Type propType)
      {
        Type tt;
        if (dicFieldTypes != null && dicFieldTypes.TryGetValue(propName, out tt))
        {
          propType = tt;
        }
      }
    }
  }
}
