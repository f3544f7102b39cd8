using UnityEngine;

public class CameraRender : MonoBehaviour
{
   
    public RenderTexture texture;
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Copies each rendered frame into texture, while still passing it through to the screen.
    /// </summary>
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        Graphics.Blit(sourceTexture, texture);
        Graphics.Blit(sourceTexture, destTexture);
    }
}
