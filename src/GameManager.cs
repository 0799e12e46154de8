/*
 * Keeps one persistent game object whose static instance gives other scripts shared state, meshes
 * and progress flags. Only the first instance gets past the singleton check in Awake, which builds
 * the FourMover face map, loads the saved tutorial flags and derives the unlocked dimensions. The
 * level loaders add one to the index to skip the boot scene, and OnLevelWasLoaded subtracts it
 * again to rebuild the map, reset the sequence and set the screen rotation rules.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;              //Static instance of GameManager which allows it to be accessed by any other script.

    public GameObject mainCamera;

    public Sequence currentSequence = new Sequence();
    public bool isFirstLoad = true;
    public bool[] unlockedDimensions = new bool[4];
    public bool hasCompletedFirstTut;
    public bool hasCompletedMainTut;
    public bool hasCompletedResetTut;

    public Mesh[] toggleMeshes;
    public Mesh[] arrowMeshes;
    public Mesh[] arrowFaceMeshes;
    public Mesh[] fourMoverMeshes;
    public Mesh[] pusherMeshes;
    public Material[] atlasMaterials;
    public GameObject[] arrowFaceObjects;

    public FourMoverFace fourMoverUVConfig;
    public FourMoverFaceChangeMap faceChangeMap;
    public Color[] levelColors;

    public Regulator globalTimer;
    private float[] fpsArray = new float[10];
    private int frameCount = 0;
    public float fps = 0;

    public int moveCounter = 0;

    public DeviceOrientation previousOrientation;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            // A second copy tears down its whole root hierarchy and returns before touching shared
            // state, so the first instance keeps its data.
            Destroy(transform.root.gameObject);
            return;
        }

        // The root is kept rather than this object, because DontDestroyOnLoad works on root
        // objects.
        DontDestroyOnLoad(transform.root.gameObject);

        try
        {
            mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        }
        catch (System.NullReferenceException nEx)
        {
            Debug.Log("Error in GameManager: \n" + nEx);
        }

        faceChangeMap = new FourMoverFaceChangeMap(fourMoverUVConfig);
        faceChangeMap.InitFaceChangeMap();

        // Dimension 0 is always open; dimension 1 opens below only when all three saved tutorial
        // flags are true.
        unlockedDimensions[0] = true;

        globalTimer = GetComponent<Regulator>();

        SaveLoad.InitSaveFile();
        SaveLoad.LoadPlayerData();
        Debug.Log(SaveLoad.playerData.musicVolume);
        hasCompletedFirstTut = SaveLoad.playerData.firstTut;
        hasCompletedMainTut = SaveLoad.playerData.mainTut;
        hasCompletedResetTut = SaveLoad.playerData.resetTut;

        if (hasCompletedFirstTut && hasCompletedMainTut && hasCompletedResetTut)
            unlockedDimensions[1] = true;
    }

    void Update()
    {
        // Ring buffer of ten frame times; frameCount runs 0 to 10, so on the eleventh frame slot 0
        // is overwritten just before the average is taken.
        fpsArray[frameCount % 10] = globalTimer.realDeltaTime;

        // Starts just above zero so the division cannot be by zero; ten samples of 0.02 s sum to
        // 0.2001, giving fps of about 49.98.
        float sumFPS = 0.0001f;

        if (frameCount == 10)
        {
            for(int i = 0; i < 10; i++)
            {
                sumFPS += fpsArray[i];
            }
                
            frameCount = 0;

            fps = 10 / sumFPS;
        }
        else
            frameCount++;
    }

    void OnLevelWasLoaded(int level)
    {
        // Scene indices are one above level numbers because scene 0 is the boot scene; this maps
        // them back.
        level -= 1;
        
        // A new instance is needed because InitFaceChangeMap returns at once on a map already
        // built.
        if (level != 0)
        {
            faceChangeMap = new FourMoverFaceChangeMap(fourMoverUVConfig);
            faceChangeMap.InitFaceChangeMap();
        }


        if (level == 1)
        {
            currentSequence = new Sequence();
        }
        else if (level == 5 || level == 6 || level == 7) //These are levels where the player should not be able to rotate the screen
        {
            // Levels 5 to 7 are locked to landscape-left; every other level, including 0, gets
            // auto-rotation back.
            currentSequence = new Sequence();
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToPortrait = false;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        else
        {
            Screen.autorotateToPortraitUpsideDown = true;
            Screen.autorotateToPortrait = true;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
    }

    public void InstanceLoadLevel(int index)    //Called from the main menu, Loads the next level, increments index to make up for bootScene
    {
        isFirstLoad = false;
        
        SaveLoad.playerData = new PlayerData(false, hasCompletedFirstTut, hasCompletedMainTut, hasCompletedResetTut,
                                                                         SoundManager.instance.musicSource.volume, 
                                                                         SoundManager.instance.efxSource.volume);

        previousOrientation = Input.deviceOrientation;
        index++;
        SceneManager.LoadScene(index);
    }

    public static void LoadLevel(int index)     //Called from Scene Transition
    {
        instance.isFirstLoad = false;

        if (index != 5) //Don't save progress on a transition into the tutorial
        {

            SaveLoad.playerData = new PlayerData(false, instance.hasCompletedFirstTut, instance.hasCompletedMainTut, instance.hasCompletedResetTut,
                                                                             SoundManager.instance.musicSource.volume,
                                                                             SoundManager.instance.efxSource.volume);
        }

        instance.previousOrientation = Input.deviceOrientation;
        index++;
        SceneManager.LoadScene(index);
    }

    public void LoadSequenceIntoScene(Sequence sequenceToLoad, bool finalStage = false)
    {
        isFirstLoad = false;

        SaveLoad.playerData = new PlayerData(false, hasCompletedFirstTut, hasCompletedMainTut, hasCompletedResetTut,
                                                                          SoundManager.instance.musicSource.volume,
                                                                          SoundManager.instance.efxSource.volume);
        currentSequence = new Sequence(sequenceToLoad);
        
        // A scene loads only for sequences with more than one dimension; dimensions 3 calls
        // InstanceLoadLevel(2), which loads scene 3, and OnLevelWasLoaded maps that to level 2,
        // which does not reset currentSequence, so the stored sequence reaches the new scene.
        if(sequenceToLoad.dimensions - 1 > 0)
            InstanceLoadLevel(sequenceToLoad.dimensions - 1);
    }

}
