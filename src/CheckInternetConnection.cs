using UnityEngine;
using System.Collections;
using System.Net;
using System.Threading.Tasks;
using UnityEngine.UI;

public class CheckInternetConnection : MonoBehaviour
{
    public Text debug;
    public string address = "https://www.google.com/";
    // Start is called before the first frame update
    // The request runs on a thread of its own, so a slow network does not hold up the frames; debug
    // shows the page, or nothing on failure, once it is in.
    IEnumerator Start()
    {
        var request = Task.Factory.StartNew(() => GetHtmlFromUri(address), TaskCreationOptions.LongRunning);
        while (!request.IsCompleted)
        {
            yield return null;
        }
        debug.text = request.Result;
    }

    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        // This request blocks the calling thread until the response arrives or fails.
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Only 2xx statuses count as success; anything else leaves the result empty.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(resp.GetResponseStream()))
                    {
                        html = reader.ReadToEnd();
                    }
                }
            }
        }
        catch (WebException)
        {
            return string.Empty;
        }
        return html;
    }
}
