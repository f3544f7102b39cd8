// Stand-in for the Unity engine (UnityEngine): TextEditor, used to put text on the clipboard, and Font.
namespace UnityEngine
{
    public class TextEditor
    {
        // The clipboard of this process.
        internal static string s_Clipboard = "";

        string m_Selected = "";

        public string text { get; set; } = "";

        // Focusing selects the whole text.
        public void OnFocus() { m_Selected = text ?? ""; }
        public void Copy() { if (m_Selected.Length > 0) s_Clipboard = m_Selected; }
    }

    public class Font : Object { }
}
