// Stand-in for the UniWebView plugin: a web view that keeps its frame, its url and whether it is shown; nothing is drawn.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public Rect Frame { get; set; }
    public string Url { get; private set; }
    public bool Visible { get; private set; }

    public void Load(string url)
    {
        Url = url;
    }

    public bool Show()
    {
        Visible = true;
        return true;
    }

    public bool Hide()
    {
        Visible = false;
        return true;
    }
}
