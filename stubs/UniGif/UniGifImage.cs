// Stand-in for UniGif's image component (not its code): it downloads a GIF by URL through the
// engine's WWW; as there is no network here the download fails, the routine ends, no image is
// set and the error stays readable.
using System.Collections;
using UnityEngine;

public class UniGifImage : MonoBehaviour
{
    public enum State { None, Loading, Failed }

    public State nowState { get; private set; }
    public string error { get; private set; }

    public IEnumerator SetGifFromUrlCoroutine(string url, bool autoPlay = true)
    {
        if (string.IsNullOrEmpty(url))
        {
            error = "The URL is empty.";
            nowState = State.Failed;
            yield break;
        }
        nowState = State.Loading;
        error = null;
        using (var www = new WWW(url))
        {
            yield return www;
            error = www.error;
            nowState = State.Failed;
        }
    }
}
