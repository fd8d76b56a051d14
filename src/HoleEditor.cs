/*
 * Drives a golf hole editor: it loads image layers onto two renderers, loads and saves hole files,
 * checks the par and hole number, and moves and zooms the main camera. UI buttons call its public
 * methods, and file picking runs in coroutines that wait on the SimpleFileBrowser dialog.
 * Positions of the tee, pin and five flyover waypoints belong to the HoleObjectPlacer. This class
 * reads them when saving and writes them when loading. The loaded layer filenames are shared
 * state: the layer readout displays them, and saving refuses to run while the physics filename is
 * empty.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.UI;

public class HoleEditor : MonoBehaviour {
    // used to distinguish which layer we're altering with the user's UI input
    public enum eHoleLayer {
        PHYSICS,
        BEAUTY
    }
    
    /// <summary>
    /// Set when a layer or hole is loaded and cleared by NewHole; an empty physics name means no
    /// physics image yet and blocks saving.
    /// </summary>
    private string loadedPhysicsLayerFilename = "";
    private string loadedBeautyLayerFilename = "";
    /// <summary>
    /// Only cleared here; while empty, SaveHole goes through SaveHoleAs.
    /// </summary>
    private string loadedGolfHoleName = "";

    [SerializeField] private HoleObjectPlacer myHoleObjectPlacer;
    [SerializeField] private Material newHoleMaterial;

    // MeshRenderers for the hole image layers
    [SerializeField] private MeshRenderer physicsLayerRenderer;
    [SerializeField] private MeshRenderer beautyLayerRenderer;

    [SerializeField] private Toggle beautyLayerVisToggle;
    [SerializeField] private Toggle waypointVisToggle;

    [SerializeField] private InputField holeNumberInputField;
    [SerializeField] private InputField parInputField;

    [SerializeField] private Text layerReadoutText;

    [SerializeField] private GameObject errorPanel;
    [SerializeField] private Text errorMessageText;

    /// <summary>
    /// Camera field-of-view steps, widest first; currentZoomIndex points into this array and stays
    /// within 0..5.
    /// </summary>
    private float[] zoomLevels = {60, 50, 40, 30, 20, 10};
    private int currentZoomIndex = 0;

    /// <summary>
    /// World units moved per nudge, scaled by the direction argument.
    /// </summary>
    private readonly float cameraNudgeStep = 50f;

    private readonly int defaultPar = 4;
    private readonly int defaultHoleNumber = 1;
    private Vector3 defaultTeeAndPinPosition = new Vector3(470f, 0.01f, 470f);
    
    
    
    void Start() {
        ResetCamera();
    }

    private void refreshLayerReadout() {
        layerReadoutText.text = "physics layer: '" + loadedPhysicsLayerFilename + "'\nbeauty layer: '" + loadedBeautyLayerFilename + "'";
    }

    private void displayErrorMessage(string msg) {
        errorMessageText.text = msg;
        errorPanel.SetActive(true);
    }
    
    /// <summary>
    /// Runs after loadLayerTexture sets the browser filters; it yields until the user closes the
    /// dialog, then reads the chosen file and applies it to the layer's renderer.
    /// </summary>
    IEnumerator ShowLoadTextureDialogCoroutine(string defaultPath, eHoleLayer targetLayer) {
        yield return FileBrowser.WaitForLoadDialog(false, defaultPath, "Load File", "Load");
       
        Debug.Log("RESULT:" + FileBrowser.Success + " " + FileBrowser.Result);

        if(FileBrowser.Success) {
            // Read the bytes of the selected file via FileSystem
            byte[] bytes = File.ReadAllBytes(FileBrowser.Result);
            Debug.Log("bytes.Length=" + bytes.Length);

            // The filename is stored before the texture is applied because
            // loadTextureBytesToRendererMaterial refreshes the readout from these fields.
            if(targetLayer == eHoleLayer.PHYSICS) {
                // set line for readout
                loadedPhysicsLayerFilename = Path.GetFileName(FileBrowser.Result);
                loadTextureBytesToRendererMaterial(bytes, physicsLayerRenderer);
            } else if(targetLayer == eHoleLayer.BEAUTY) {
                loadedBeautyLayerFilename = Path.GetFileName(FileBrowser.Result);
                loadTextureBytesToRendererMaterial(bytes, beautyLayerRenderer);
            } else {
                Debug.LogError("ShowLoadTextureDialogCoroutine():: Given bad layer '" + targetLayer + "'. Cannot process load operation.");
            }
        }
    }

    /// <summary>
    /// Sets the dialog to image files, adds a quick link to the hole images folder under the data
    /// path, then starts the coroutine that waits for the choice.
    /// </summary>
    private void loadLayerTexture(eHoleLayer layerToLoad) {
        Debug.Log("loadLayerTexture()...");
        
        // set only images as a valid file type
        FileBrowser.SetFilters(false, new FileBrowser.Filter("Images", GolfConstants.GOLF_COURSE_IMAGE_FILE_EXTENSION));
        FileBrowser.SetDefaultFilter(GolfConstants.GOLF_HOLE_FILE_EXTENSION);

        // Set excluded file extensions (.lnk and .tmp files are excluded by default)
        FileBrowser.SetExcludedExtensions(".lnk", ".tmp", ".zip", ".rar", ".exe");

        // Add a new quick link to the browser
        string holeImagesPath = Application.dataPath + GolfConstants.GOLF_HOLE_IMAGES_PATH;
        Debug.Log("path: " + holeImagesPath);
        FileBrowser.AddQuickLink("Hole Images", holeImagesPath, null);

        StartCoroutine(ShowLoadTextureDialogCoroutine(holeImagesPath, layerToLoad));
    }

    /// <summary>
    /// Builds a texture from encoded image bytes, puts it on the renderer's material and refreshes
    /// the filename readout.
    /// </summary>
    private void loadTextureBytesToRendererMaterial(byte[] bytes, Renderer renderer) {
        // load texture data bytes to a new texture
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);
        texture.Apply();
        
        // assign new texture to the target material
        renderer.material.mainTexture = texture;
        
        // refresh the UI texture filename readout display
        refreshLayerReadout();
    }

    /// <summary>
    /// Reads a GolfHoleDataPackage from the chosen file and copies its physics image, hole number,
    /// par, tee, pin and waypoint positions into the editor.
    /// </summary>
    IEnumerator ShowLoadHoleDialogCoroutine(string defaultPath) {
        // Show a load file dialog and wait for a response from user
        // Load file/folder: file, Allow multiple selection: false
        // Title: "Load File", Submit button text: "Load"
        yield return FileBrowser.WaitForLoadDialog(false, defaultPath, "Load File", "Load");

        // If a file was chosen, read the hole data from it
        if (FileBrowser.Success) {
            GolfHoleDataPackage data = null;
            BinaryFormatter bf = new BinaryFormatter();
            // The binder limits which types the formatter may create while reading the file; see
            // GolfHoleDataBinder.
            bf.Binder = new GolfHoleDataBinder();
            FileStream file = null;
            try {
                file = File.Open(FileBrowser.Result, FileMode.Open);
                data = (GolfHoleDataPackage) bf.Deserialize(file);
                
                // if no errors, set up UI/hole; otherwise errorize it
                if(data.Errors == "") {
                    // A loaded hole restores only the physics layer; the beauty layer and its
                    // filename are left as they were.
                    loadedPhysicsLayerFilename = data.HolePhysicsLayerImageFilename;
                    physicsLayerRenderer.material.mainTexture = data.GetHolePhysicsLayerImage();
                    // setting values for UI and flying weird pins around onto the physics layer... 
                    holeNumberInputField.text = "" + data.HoleNumber;
                    parInputField.text = "" + data.HolePar;
                    myHoleObjectPlacer.SetPinPosition(data.PinPosition.getVector3());
                    myHoleObjectPlacer.SetTeePosition(data.TeePosition.getVector3());
                    var waypoints = data.FlyoverWaypointPositions;
                    // Saved waypoints are indexed from 0, while the placer numbers them from 1.
                    myHoleObjectPlacer.SetWaypointPosition(1, waypoints[0].getVector3());
                    myHoleObjectPlacer.SetWaypointPosition(2, waypoints[1].getVector3());
                    myHoleObjectPlacer.SetWaypointPosition(3, waypoints[2].getVector3());
                    myHoleObjectPlacer.SetWaypointPosition(4, waypoints[3].getVector3());
                    myHoleObjectPlacer.SetWaypointPosition(5, waypoints[4].getVector3());
                } else {
                    // A package that reports errors changes none of the editor state and is shown
                    // in the error panel instead.
                    Debug.Log("File '" + FileBrowser.Result + "' encountered errors: " + data.Errors);
                    displayErrorMessage("File '" + FileBrowser.Result + "' encountered errors: " + data.Errors);
                }
            } finally {
                // The stream is closed whether deserialization succeeds or throws.
                if(file != null) {
                    file.Close();
                }
            }
        }
    }

    // only lets the hole data types and plain values be read back from a hole file
    public class GolfHoleDataBinder : SerializationBinder {
        /// <summary>
        /// Called by the formatter for each type name in the stream; any type that isAllowedType
        /// rejects makes it throw SerializationException and stops the read.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName) {
            // If the name cannot be resolved, GetType returns null and isAllowedType rejects it.
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if(!isAllowedType(type)) {
                throw new SerializationException("Unexpected type '" + typeName + "' in golf hole file.");
            }
            return type;
        }

        /// <summary>
        /// Accepts a type only when every part of it falls in an allowed group, checked
        /// recursively.
        /// </summary>
        private static bool isAllowedType(System.Type type) {
            if(type == null) {
                return false;
            }
            // Arrays are judged by their element type, so List<int>[] passes through List<int>
            // down to int.
            if(type.IsArray) {
                return isAllowedType(type.GetElementType());
            }
            // Any type from the same assembly as GolfHoleDataPackage is accepted.
            if(type.Assembly == typeof(GolfHoleDataPackage).Assembly) {
                return true;
            }
            if(type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(System.DateTime)) {
                return true;
            }
            // Generic collections are accepted only when every type argument is allowed, so
            // Dictionary<string, object> fails on object.
            if(type.IsGenericType && type.Namespace == "System.Collections.Generic") {
                foreach(var argument in type.GetGenericArguments()) {
                    if(!isAllowedType(argument)) {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }

    public void LoadPhysicsLayerTexture() {
        loadLayerTexture(eHoleLayer.PHYSICS);
    }

    public void LoadBeautyLayerTexture() {
        loadLayerTexture(eHoleLayer.BEAUTY);
    }

    /// <summary>
    /// Shows or hides the whole beauty layer object to match its toggle.
    /// </summary>
    public void SetBeautyLayerVisibility() {
        beautyLayerRenderer.gameObject.SetActive(beautyLayerVisToggle.isOn);
    }

    public void SetWaypointVisibility() {
        if(waypointVisToggle.isOn) {
            myHoleObjectPlacer.ShowWaypoints();
        } else {
            myHoleObjectPlacer.HideWaypoints();
        }
    }

    /// <summary>
    /// Moves to the next narrower field of view, stopping at the last entry; at index 5 the view
    /// stays at 10.
    /// </summary>
    public void ZoomIn() {
        if(currentZoomIndex < zoomLevels.Length-1) {
            currentZoomIndex++;
        }
        Camera.main.fieldOfView = zoomLevels[currentZoomIndex];
    }

    /// <summary>
    /// Moves back toward the widest view, stopping at index 0.
    /// </summary>
    public void ZoomOut() {
        if(currentZoomIndex > 0) {
            currentZoomIndex--;
        }
        Camera.main.fieldOfView = zoomLevels[currentZoomIndex];
    }

    /// <summary>
    /// Translate works in the camera's local space; a direction of -1 moves it 50 units the other
    /// way.
    /// </summary>
    public void NudgeCameraLeftRight(float direction) {
        Camera.main.transform.Translate(new Vector3(cameraNudgeStep, 0, 0) * direction);
    }

    public void NudgeCameraUpDown(float direction) {
        Camera.main.transform.Translate(new Vector3(0, cameraNudgeStep,0) * direction);
    }

    /// <summary>
    /// Returns the camera to its starting pose; the index is reset along with the field of view so
    /// the zoom methods stay in step.
    /// </summary>
    public void ResetCamera() {
        Camera.main.transform.position = new Vector3(-400, 900, 0);
        Camera.main.fieldOfView = zoomLevels[0];
        currentZoomIndex = 0;
    }

    /// <summary>
    /// Clears the editor for a new hole: both layers get the blank material, filenames and the hole
    /// name are emptied, the fields get default values and the placer resets its objects.
    /// </summary>
    public void NewHole() {
        // reset layer images
        physicsLayerRenderer.material = newHoleMaterial;
        beautyLayerRenderer.material = newHoleMaterial;
        loadedPhysicsLayerFilename = "";
        loadedBeautyLayerFilename = "";

        // game hole data
        loadedGolfHoleName = "";
        
        // turn off beauty layer - waypoints on!
        beautyLayerVisToggle.isOn = false;
        // The visibility methods read the toggles, so each toggle is set first and its method
        // called next.
        SetBeautyLayerVisibility();
        waypointVisToggle.isOn = true;
        SetWaypointVisibility();

        // reset par and hole number fields
        holeNumberInputField.text = "" + defaultHoleNumber;
        parInputField.text = "" + defaultPar;

        // reset object placer positions
        myHoleObjectPlacer.ResetForNewHole(defaultTeeAndPinPosition);

        // update layer readout at top of editor
        refreshLayerReadout();
    }

    /// <summary>
    /// Checks the input, then writes a GolfHoleDataPackage for the hole to the course data folder,
    /// named by hole number.
    /// </summary>
    public void SaveHoleChanges() {
        // do some data verification before saving out
        string errors = "";

        // check par
        int par = 0;
        if(parInputField.text.Length == 0) {
            errors += "You need to enter a par for this hole.\n";
        } else {
            // If parsing fails, par stays 0, so text such as "abc" fails the range check below;
            // "100" fails as well.
            int.TryParse(parInputField.text, out par);
            if(par <= 0 || par > 99) {
                errors += "You must enter a par value between 1 and 99.\n";
            }
        }

        // check hole number
        int holeNumber = 0;
        if(holeNumberInputField.text.Length == 0) {
            errors += "You need to enter a hole number for this hole.\n";
        } else {
            // Same rule as par, but limited to 1..18.
            int.TryParse(holeNumberInputField.text, out holeNumber);
            if(holeNumber <= 0 || holeNumber > 18) {
                errors += "You must enter a hole number between 1 and 18.\n";
            }
        }

        // check that a physics layer image was loaded
        if(loadedPhysicsLayerFilename == "") {
            errors += "You must load a physics layer image!\n";
        }

        // check errors
        if(errors != "") {
            // All problems found are shown together and nothing is written.
            errors += "Fix these errors and try saving again.";
            displayErrorMessage(errors);
            // stop hole save
            return;
        }

        // ok, we're good - do a save here
        string golfGameFileName = "hole_" + holeNumber + GolfConstants.GOLF_HOLE_FILE_EXTENSION;
        // For hole 7 the target is "hole_7" plus the hole file extension in this folder, and
        // FileMode.Create overwrites an older file with that name.
        string dataPath = Application.streamingAssetsPath + GolfConstants.GOLF_COURSE_DATA_PATH;

        // refresh the layer readout
        refreshLayerReadout();

        // save out the layer images, tee and pin positions to file
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = null;
        try {
            file = File.Open(dataPath + golfGameFileName, FileMode.Create);

            // Placer waypoints 1..5 go into slots 0..4, the same order the loader reads them back
            // in.
            Vector3[] waypoints = new Vector3[5];
            waypoints[0] = myHoleObjectPlacer.GetWaypointPosition(1);
            waypoints[1] = myHoleObjectPlacer.GetWaypointPosition(2);
            waypoints[2] = myHoleObjectPlacer.GetWaypointPosition(3);
            waypoints[3] = myHoleObjectPlacer.GetWaypointPosition(4);
            waypoints[4] = myHoleObjectPlacer.GetWaypointPosition(5);

            GolfHoleDataPackage data = new GolfHoleDataPackage(loadedPhysicsLayerFilename,
                                                            loadedBeautyLayerFilename,
                                                            holeNumber,
                                                            par,
                                                            myHoleObjectPlacer.GetTeePosition(),
                                                            myHoleObjectPlacer.GetPinPosition(),
                                                            waypoints);
            bf.Serialize(file, data);
        } catch(System.Exception ex) {
            // Any failure while opening or writing is logged and shown in the error panel; the
            // finally below still closes the stream.
            Debug.LogError("HoleEditor:: Failed to save game file '" + golfGameFileName + "'. Reason: " + ex.Message);
            displayErrorMessage("Failed to save game file '" + golfGameFileName + "'. Reason: " + ex.Message);
        } finally {
            if(file != null) {
                file.Close();
            }
        }
    }

    /// <summary>
    /// Writes the same file as SaveHoleChanges.
    /// </summary>
    public void SaveHoleAs() {
        SaveHoleChanges();
    }

    /// <summary>
    /// Picks SaveHoleAs while no hole name is set and SaveHoleChanges otherwise.
    /// </summary>
    public void SaveHole() {
        // if no hole name has been defined, go to SaveHoleAs() instead
        if(loadedGolfHoleName == "") {
            SaveHoleAs();
        } else {
            SaveHoleChanges();
        }
    }

    /// <summary>
    /// Sets the dialog to hole files, adds a quick link to the course data folder and starts the
    /// coroutine that loads the chosen file.
    /// </summary>
    public void LoadHole() {
        Debug.Log("LoadHole()...");

        FileBrowser.SetFilters(false, new FileBrowser.Filter("Golf Holes", GolfConstants.GOLF_HOLE_FILE_EXTENSION));
        FileBrowser.SetDefaultFilter(GolfConstants.GOLF_HOLE_FILE_EXTENSION);
        
        // Set excluded file extensions (.lnk and .tmp files are excluded by default)
        FileBrowser.SetExcludedExtensions(".lnk", ".tmp", ".zip", ".rar", ".exe");
        
        // Add a new quick link to the browser
        string courseDataPath = Application.streamingAssetsPath + GolfConstants.GOLF_COURSE_DATA_PATH;
        FileBrowser.AddQuickLink("Golf Holes", courseDataPath, null);
        
        StartCoroutine(ShowLoadHoleDialogCoroutine(courseDataPath));
    }

    /// <summary>
    /// Hides the panel shown by displayErrorMessage.
    /// </summary>
    public void CloseErrorMessage() {
        errorPanel.SetActive(false);
    }
}
