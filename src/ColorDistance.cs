/*
 * When C is pressed, this samples the texture colour under the mouse and shows it on colorText. It
 * then asks GolfUtilities for the closest surface and shows that surface's name and reference
 * colour. getColorAtPoint casts a ray from the main camera and converts the hit's texture
 * coordinate into a pixel. RunTests only writes colour distances to the log.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorDistance : MonoBehaviour
{
    public Text colorText, matchedColorText, debugText;
    public Transform ball;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            Color c = getColorAtPoint(Input.mousePosition);
            colorText.color = c;
            // The match result is cast to int and used as an index into GolfSurfaces, so its
            // values must follow that collection's order.
            GolfSurface matchedSurface = GolfConstants.GolfSurfaces[(int)GolfUtilities.FindClosestSurfaceMatch(c)];
            debugText.text = matchedSurface.SurfaceName;
            matchedColorText.color = matchedSurface.SurfaceColor;
        }
    }

    Color getColorAtPoint(Vector3 mousePosition)
    {

        Color c = Color.white;

        RaycastHit hit;
        // A miss returns white, so the C handler still matches and displays a surface for white.
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out hit))
        {
            return c;
        }

        Renderer rend = hit.transform.GetComponent<Renderer>();
        MeshCollider meshCollider = hit.collider as MeshCollider;

        // Unity fills textureCoord only for hits on a MeshCollider, so that check guards the UV
        // lookup below.
        if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
        {
            return c;
        }

        Texture2D tex = rend.material.mainTexture as Texture2D;

        // UV runs from 0 to 1 and is scaled to pixels. For example, (0.5, 0.25) on a 512x256
        // texture gives pixel (256, 64), and the int cast truncates any fraction.
        Vector2 pixelUV = hit.textureCoord;
        pixelUV.x *= tex.width;
        pixelUV.y *= tex.height;

        c = tex.GetPixel((int)pixelUV.x, (int)pixelUV.y);

        return c;
    }

    public static void RunTests()
    {
        Debug.Log("Red to Red = " + GolfUtilities.GetColorDistance(Color.red, Color.red));
        Debug.Log("Red to Green = " + GolfUtilities.GetColorDistance(Color.red, Color.green));
        Debug.Log("Red to Blue = " + GolfUtilities.GetColorDistance(Color.red, Color.blue));

        // Surface colours are written as 0–255 components divided by 255, matching Color's 0–1
        // range.
        Color fairwayColor = new Color(95f / 255f, 205f / 255f, 121f / 255f);
        Color roughColor = new Color(54f / 255f, 125f / 255f, 71f / 255f);
        Color deepRoughColor = new Color(8f / 255f, 81f / 255f, 0f);
        Color greenColor = new Color(134f / 255f, 255f / 255f, 86f / 255f);

        Debug.Log("Fairway to Rough = " + GolfUtilities.GetColorDistance(fairwayColor, roughColor));
        Debug.Log("Fairway to Green = " + GolfUtilities.GetColorDistance(fairwayColor, greenColor));
        Debug.Log("Rough to Deep Rough= " + GolfUtilities.GetColorDistance(roughColor, deepRoughColor));
    }
}
