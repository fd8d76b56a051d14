using UnityEngine;
using UnityEngine.UI;

public class TextureSampler : MonoBehaviour
{
    public Text colorText;
    public Text debugText;
    public RenderTexture courseRenderTexture;
    private Texture2D courseTextureOutput;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            colorText.color = getColorAtPoint((int)Input.mousePosition.x, (int)Input.mousePosition.y);
        }
    }

    Color getColorAtPoint(int posX, int posY)
    {
        Debug.Log("getcolor(" + posX + "," + posY + ")");

        Color c = Color.white;

        // A new readback texture is allocated on every click, sized to match the render texture so
        // ReadPixels copies the whole frame; the previous click's texture is released first.
        Destroy(courseTextureOutput);
        courseTextureOutput = new Texture2D(courseRenderTexture.width, courseRenderTexture.height, TextureFormat.RGB24, false);
        // ReadPixels reads from the active render texture, so it must be set before the copy.
        RenderTexture.active = courseRenderTexture;
        courseTextureOutput.ReadPixels(new Rect(0, 0, courseRenderTexture.width, courseRenderTexture.height), 0, 0);
        // Apply uploads the copied pixels before GetPixel samples them.
        courseTextureOutput.Apply();

        // Mouse coordinates are used as pixel indices directly, which assumes the render texture
        // matches the screen size.
        c = courseTextureOutput.GetPixel(posX, posY);

        findSurfaceMatch(c);


        return c;
    }

    void findSurfaceMatch(Color c)
    {
        string hex = ColorUtility.ToHtmlStringRGB(c);

        Debug.Log("hex=" + hex);

        // Only exact RGB hex strings match; any other shade, even one unit off, falls through to
        // out of bounds.
        switch (hex)
        {
            case "5FCD79":
                debugText.text = "FAIRWAY";
                break;

            case "367D47":
                debugText.text = "ROUGH";
                break;
                
            default:
                debugText.text = "OUT OF BOUNDS";
                break;
        }
    }
}
