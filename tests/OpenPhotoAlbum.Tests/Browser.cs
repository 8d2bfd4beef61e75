/*
 * Drives the site over real HTTP for the tests, the way a browser and the page script would. Every
 * request goes through Send. Send resolves the path against the last URL, or against the site base
 * on the first request. It shares one cookie container, so a sign-in persists, and it never
 * follows redirects itself. It records status, Location, content type and body on the instance.
 * Get and PostBack loop on redirects. PostBack rebuilds the Web Forms form from the hidden inputs
 * of the last page, so it must come after a Get or another postback of that page; Name and Target
 * also read the last page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;

namespace OpenPhotoAlbum.Tests
{
    /// <summary>
    /// A small HTTP client for the tests: keeps cookies, posts Web Forms postbacks with the page's
    /// hidden fields and calls the .asmx script services with JSON as the page script does.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// Matches a whole hidden input tag. Name and value are pulled out of each match
        /// separately, so attribute order inside the tag does not matter. Only double-quoted
        /// attributes are recognised.
        /// </summary>
        private static readonly Regex HiddenField = new Regex("<input[^>]*type=\"hidden\"[^>]*>", RegexOptions.IgnoreCase);
        /// <summary>
        /// Shared by every request of this instance, so the auth cookie set by a login postback
        /// goes out with later requests. A new Browser starts signed out.
        /// </summary>
        public readonly CookieContainer Cookies = new CookieContainer();

        public HttpStatusCode Status { get; private set; }
        public string Location { get; private set; }
        public string ContentType { get; private set; }
        public byte[] Body { get; private set; }
        /// <summary>
        /// Absolute URL of the last request. Send resolves relative paths against it, and PostBack
        /// posts back to it.
        /// </summary>
        public string Url { get; private set; }

        public string Html
        {
            // Decodes the raw body as UTF-8 whatever ContentType says. Before any request Body is
            // null, and GetString throws.
            get { return Encoding.UTF8.GetString(Body); }
        }

        /// <summary>GETs a path and follows redirects; returns the last page's text.</summary>
        public string Get(string path, bool follow = true)
        {
            Send("GET", path, null, null);
            // Follows both 301 and 302 until the answer is not a redirect. With follow false the
            // redirect itself stays in Status and Location, so tests can check them.
            while (follow && (Status == HttpStatusCode.Found || Status == HttpStatusCode.MovedPermanently))
            {
                Send("GET", Location, null, null);
            }
            return Html;
        }

        /// <summary>The name of the last page's form field whose name ends with $id.</summary>
        public string Name(string id)
        {
            // Control names carry their naming-container prefixes joined by '$'. The pattern takes
            // the first name on the page that ends in "$" plus id, and yields an empty string when
            // nothing matches.
            return Regex.Match(Html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"").Groups[1].Value;
        }

        /// <summary>The postback target of the last page's link whose target ends with id.</summary>
        public string Target(string id)
        {
            // Rendered links quote the target either as ' or as the entity &#39;, so both are
            // accepted. The first target ending with id wins, which is why callers pass a longer
            // suffix such as "ctl01$linkBtnCover" to pick one row.
            return Regex.Match(Html, "__doPostBack\\((?:&#39;|')([^&']*" + Regex.Escape(id) + ")(?:&#39;|')").Groups[1].Value;
        }

        /// <summary>
        /// Posts the last page back with its hidden fields, the given fields and event target;
        /// with a file, as multipart/form-data.
        /// </summary>
        public string PostBack(IDictionary<string, string> fields, string eventTarget = null, string eventArgument = null,
            string fileField = null, string fileName = null, byte[] file = null)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // Starts from the page's hidden fields, such as view state, so the server can accept
            // the postback. Values are HTML-decoded because the markup encodes them. A hidden
            // input with no value attribute is sent as empty.
            foreach (Match input in HiddenField.Matches(Html))
            {
                Match name = Regex.Match(input.Value, "name=\"([^\"]*)\"");
                Match value = Regex.Match(input.Value, "value=\"([^\"]*)\"");
                if (name.Success)
                {
                    form[name.Groups[1].Value] = value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : "";
                }
            }
            // Set after the hidden fields so they override what the page rendered. A null target
            // gives an empty one, as a plain button postback has.
            form["__EVENTTARGET"] = eventTarget ?? "";
            form["__EVENTARGUMENT"] = eventArgument ?? "";
            // The caller's fields go last, so they win over hidden fields of the same name.
            foreach (KeyValuePair<string, string> field in fields)
            {
                form[field.Key] = field.Value;
            }
            // With a file field, the whole form goes as multipart. The boundary comes from a fresh
            // GUID, so it is unlikely to occur in the data.
            if (fileField != null)
            {
                string boundary = "----" + Guid.NewGuid().ToString("N");
                MemoryStream multipart = new MemoryStream();
                foreach (KeyValuePair<string, string> field in form)
                {
                    // Each form value is written as a text part without any encoding.
                    Write(multipart, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
                }
                Write(multipart, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName
                    + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                // The file bytes are written raw, so file must be non-null whenever fileField is
                // given. An empty array gives an empty upload.
                multipart.Write(file, 0, file.Length);
                Write(multipart, "\r\n--" + boundary + "--\r\n");
                Send("POST", Url, "multipart/form-data; boundary=" + boundary, multipart.ToArray());
            }
            else
            {
                StringBuilder body = new StringBuilder();
                foreach (KeyValuePair<string, string> field in form)
                {
                    // Keys and values are form-URL-encoded, so the '$' in control names and the
                    // '+' or '/' in view state survive.
                    body.Append(body.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(field.Key)).Append('=').Append(HttpUtility.UrlEncode(field.Value));
                }
                Send("POST", Url, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(body.ToString()));
            }
            // After a post only 302 is followed, and each follow-up is a GET.
            while (Status == HttpStatusCode.Found)
            {
                Send("GET", Location, null, null);
            }
            return Html;
        }

        /// <summary>Calls a script service method; returns the "d" member of the answer.</summary>
        public object Call(string service, string method, object arguments)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // The arguments object becomes a JSON object whose property names are the method's
            // parameter names, e.g. new { albumId = x, albumTitle = "renamed" }.
            Send("POST", service + "/" + method, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(serializer.Serialize(arguments)));
            // Parsed before the status check because the service's error replies are JSON too,
            // carrying Message and ExceptionType. A body that is not JSON makes the deserializer
            // throw here.
            Dictionary<string, object> answer = serializer.Deserialize<Dictionary<string, object>>(Html);
            if (Status != HttpStatusCode.OK)
            {
                // Puts the server's exception type into the message, which the tests match on.
                // Without a Message member, the raw body is used instead.
                throw new InvalidOperationException(answer.ContainsKey("Message") ? answer["ExceptionType"] + ": " + answer["Message"] : Html);
            }
            // The script service wraps the return value in "d". A string result comes back as a
            // string; objects come back as the serializer's dictionaries.
            return answer["d"];
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private void Send(string method, string path, string contentType, byte[] body)
        {
            // On the first call Url is null, so the path resolves against SiteFixture.BaseUrl plus
            // "/". Later, a rooted path such as "/My/Home.aspx" replaces the whole path on the
            // same host, and a redirect Location resolves the same way.
            Url = new Uri(new Uri(Url ?? SiteFixture.BaseUrl + "/"), path).ToString();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = method;
            // Redirects are left to the callers, so the redirect's own Status and Location can be
            // observed. Cookies it sets still land in Cookies.
            request.AllowAutoRedirect = false;
            request.CookieContainer = Cookies;
            if (body != null)
            {
                request.ContentType = contentType;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                // HTTP error answers such as 404 or 500 come back as normal results. Failures that
                // have no response at all still throw.
                if (e.Response == null)
                {
                    throw;
                }
                response = (HttpWebResponse)e.Response;
            }
            // All five properties are overwritten on each request, after the body has been read in
            // full.
            using (response)
            using (MemoryStream content = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(content);
                Status = response.StatusCode;
                Location = response.Headers["Location"];
                ContentType = response.ContentType;
                Body = content.ToArray();
            }
        }
    }
}
