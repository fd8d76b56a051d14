/*
 * On left click, this samples the texture colour under the cursor with a main-camera raycast and
 * tints colorText with it. findSurfaceMatch then labels debugText by exact hex comparison against
 * fixed surface colours. placeBall moves the ball to a ray hit. detectBallSurface projects the
 * ball to screen space and runs the same sampling and labelling for the ball's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UVSampler : MonoBehaviour
{
    public Text colorText, debugText;
    public Transform ball;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // getColorAtPoint also sets debugText through findSurfaceMatch as a side effect.
            colorText.color = getColorAtPoint(Input.mousePosition);
        }
    }

    void placeBall(Vector3 mousePosition)
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out hit))
        {
            // Only x and z are taken from the hit, so the ball keeps its current height.
            Vector3 temp = ball.position;
            temp.x = hit.point.x;
            temp.z = hit.point.z;

            ball.position = temp;
        }        
    }

    void detectBallSurface(Vector3 ballPosition)
    {
        Debug.Log("detectBallSurface(" + ballPosition + ")");

        Color c = Color.white;

        RaycastHit hit;
        // The ball's world position becomes a screen point, so the ray starts at the camera and
        // passes through where the ball appears on screen.
        Vector3 ballScreenPos = Camera.main.WorldToScreenPoint(ballPosition);

        if (Physics.Raycast(Camera.main.ScreenPointToRay(ballScreenPos), out hit))
        {
            Renderer rend = hit.transform.GetComponent<Renderer>();
            MeshCollider meshCollider = hit.collider as MeshCollider;

            // If any of these checks fail, nothing is labelled and nothing is logged.
            if (rend != null && rend.sharedMaterial != null && rend.sharedMaterial.mainTexture != null && meshCollider != null)
            {
                Texture2D tex = rend.material.mainTexture as Texture2D;

                Vector2 pixelUV = hit.textureCoord;
                pixelUV.x *= tex.width;
                pixelUV.y *= tex.height;

                c = tex.GetPixel((int)pixelUV.x, (int)pixelUV.y);

                findSurfaceMatch(c);

                return;
            }
        }
        else
        {
            Debug.Log("ball didn't hit anything");
        }

        
    }

    Color getColorAtPoint(Vector3 mousePosition)
    {

        Color c = Color.white;

        RaycastHit hit;
        // On a miss, findSurfaceMatch is skipped, so debugText keeps the previous label while
        // colorText turns white.
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out hit))
        {
            return c;
        }

        Renderer rend = hit.transform.GetComponent<Renderer>();
        MeshCollider meshCollider = hit.collider as MeshCollider;

        if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
        {
            return c;
        }

        Texture2D tex = rend.material.mainTexture as Texture2D;

        Vector2 pixelUV = hit.textureCoord;
        pixelUV.x *= tex.width;
        pixelUV.y *= tex.height;

        c = tex.GetPixel((int)pixelUV.x, (int)pixelUV.y);

        findSurfaceMatch(c);

        return c;
    }

    void findSurfaceMatch(Color c)
    {
        // ToHtmlStringRGB yields six uppercase hex digits with no alpha. A label is chosen only
        // when the sampled pixel exactly equals one of these colours, so blended or filtered
        // pixels fall to the default case.
        string hex = ColorUtility.ToHtmlStringRGB(c);

        switch (hex)
        {
            case "5FCD79":
                debugText.text = "FAIRWAY";
                break;

            case "367D47":
                debugText.text = "ROUGH";
                break;

            case "86FF54":
                debugText.text = "GREEN";
                break;

            case "E9E59C":
                debugText.text = "BUNKER";
                break;

            case "0000E9":
                debugText.text = "WATER";
                break;

            default:
                debugText.text = "OUT OF BOUNDS";
                break;
        }
    }
}
