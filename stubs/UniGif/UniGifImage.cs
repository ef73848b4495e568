// Stand-in for UniGif's image component (not its code): it downloads a GIF by URL through the
// engine's WWW; as there is no network here the download fails, the routine ends and no image is
// set.
using System.Collections;
using UnityEngine;

public class UniGifImage : MonoBehaviour
{
    public IEnumerator SetGifFromUrlCoroutine(string url, bool autoPlay = true)
    {
        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }
        using (var www = new WWW(url))
        {
            yield return www;
        }
    }
}
