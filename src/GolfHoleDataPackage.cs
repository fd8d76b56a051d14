/*
 * Holds one hole's description: physics and beauty image filenames, number, par, tee and pin
 * positions, and flyover waypoints, all stored as GolfVector3 values for serialization. The
 * constructor copies the inputs and records a problem with the beauty filename in Errors. The
 * image getters share one loader that fetches the named texture from Resources and returns a fresh
 * copy of its pixel data.
 */
using UnityEngine;

[System.Serializable]
public class GolfHoleDataPackage
{

    private string _holePhysicsLayerImageFilename = "";

    private string _holeBeautyLayerImageFilename = "";

    private int _holeNumber = 1;

    private int _holePar = 1;

    private GolfDataTypes.GolfVector3 _teePosition = new GolfDataTypes.GolfVector3(Vector3.zero);

    private GolfDataTypes.GolfVector3 _pinPosition = new GolfDataTypes.GolfVector3(Vector3.zero);

    /// <summary>
    /// Has no initializer, so it stays null unless the constructor fills it.
    /// </summary>
    private GolfDataTypes.GolfVector3[] _flyoverWaypointPositions;

    public string HolePhysicsLayerImageFilename => _holePhysicsLayerImageFilename;
    public string HoleBeautyLayerImageFilename => _holeBeautyLayerImageFilename;
    public int HoleNumber => _holeNumber;
    public int HolePar => _holePar;
    public GolfDataTypes.GolfVector3 TeePosition => _teePosition;
    public GolfDataTypes.GolfVector3 PinPosition => _pinPosition;
    public GolfDataTypes.GolfVector3[] FlyoverWaypointPositions => _flyoverWaypointPositions;

    private string _errors = "";

    public string Errors => _errors;


    public GolfHoleDataPackage(string holePhysicsLayerImageFilename,
                                string holeBeautyLayerImageFilename,
                                int holeNumber,
                                int holePar,
                                Vector3 teePos,
                                Vector3 pinPos,
                                Vector3[] flyoverWaypointPositions)
    {
        Debug.Log("Constructor set filename to'" + holePhysicsLayerImageFilename + "'");
        _holePhysicsLayerImageFilename = holePhysicsLayerImageFilename;
        _holeBeautyLayerImageFilename = holeBeautyLayerImageFilename;
        _holeNumber = holeNumber;
        _holePar = holePar;
        _pinPosition = new GolfDataTypes.GolfVector3(pinPos);
        _teePosition = new GolfDataTypes.GolfVector3(teePos);
        // Requires a non-null waypoint array; each point is converted one by one, so the stored
        // array has the same length and order.
        _flyoverWaypointPositions = new GolfDataTypes.GolfVector3[flyoverWaypointPositions.Length];
        for (int i = 0; i < _flyoverWaypointPositions.Length; ++i)
        {
            _flyoverWaypointPositions[i] = new GolfDataTypes.GolfVector3(flyoverWaypointPositions[i]);
        }

        _errors = "";
        // Names of 1 to 4 characters are rejected as too short to hold a base name plus an
        // extension such as ".png"; an empty name is accepted.
        if (_holeBeautyLayerImageFilename.Length <= 4 && _holeBeautyLayerImageFilename.Length != 0)
        {
            Debug.LogError("This file's 'Beauty Layer Image' filename is '" + _holeBeautyLayerImageFilename + "', which is not valid.");
            _errors += "This file's 'Beauty Layer Image' filename is '" + _holeBeautyLayerImageFilename + "', which is not valid.\n";
        }
    }

    public Texture2D GetHolePhysicsLayerImage()
    {
        return loadLayerImage(_holePhysicsLayerImageFilename);
    }

    /// <summary>
    /// Loads the beauty image from Resources the same way as the physics image.
    /// </summary>
    public Texture2D GetHoleBeautyLayerImage()
    {
        return loadLayerImage(_holeBeautyLayerImageFilename);
    }

    private Texture2D loadLayerImage(string layerImageFilename)
    {
        string fullFilename = GolfConstants.GOLF_HOLE_IMAGES_LOAD_RESOURCES_PATH + layerImageFilename;
        // Resources.Load takes paths without an extension, so everything from the last dot is cut:
        // a prefix plus "hole1.png" becomes the prefix plus "hole1".
        fullFilename = fullFilename.Substring(0, fullFilename.LastIndexOf('.'));
        Debug.Log("Trying to make tex2d for '" + fullFilename + "'");
        Texture2D loadedTexture = Resources.Load(fullFilename) as Texture2D;
        if (loadedTexture == null)
        {
            Debug.LogError("failed to load layer image '" + fullFilename + "'");
            return null;
        }

        // Copies the raw data into a new texture of the same size and format without mipmaps, so
        // the caller gets its own texture separate from the loaded asset.
        Texture2D layerImage = new Texture2D(loadedTexture.width,loadedTexture.height,loadedTexture.format,false);
        // Load data into the texture.
        layerImage.LoadRawTextureData(loadedTexture.GetRawTextureData());
        // Apply the changes.
        layerImage.Apply();
        return layerImage;
    }

    public float TotalHoleYardDistance()
    {
        // Straight-line world distance between tee and pin, including any height difference, with
        // no unit conversion.
        return Vector3.Distance(_teePosition.getVector3(), _pinPosition.getVector3());
    }
}
