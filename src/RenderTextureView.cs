using UnityEngine;

/// <summary>
/// Holds only a public camera reference; Start and Update are empty.
/// </summary>
public class RenderTextureView : MonoBehaviour {
    public Camera camera;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
