/*
 * Fades in a black screen that lasts across scene loads, then loads the menu or game scene
 * asynchronously and checks the load in Update. state stays true from the start of a transition
 * until the load finishes, and reaching the game scene also hides the black screen.
 */
using UnityEngine;
using System.Collections;

public class SceneTransition : MonoBehaviour
{
    static SceneTransition _ins;
    public static SceneTransition ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType<SceneTransition>();
            }
            return _ins;
        }
    }

    public GameObject blackScreen;
    public UIPanel blackScreenPanel;

    /// <summary>
    /// Scene named by the last GoToGame or GoToMenu call, read when the fade finishes.
    /// </summary>
    string loadScene = "Menu";
    public GameObject loadingGui;
    public GameObject loadedGui;
    public GameObject posterGui;
    public GameObject[] gameHints;

    AsyncOperation sceneOperation;
    bool loading = false;
    [HideInInspector]
    public bool state = false;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (loading)
            if (sceneOperation.isDone)
            {
                loading = false;
                loadingGui.SetActive(false);

                // Only the game scene hides the black screen here; after a menu load the black
                // screen stays active.
                if (Application.loadedLevelName == "Game")
                    TabContinue();
                else
                    state = false;
            }
    }

    public void GoToGame()
    {
        state = true;
        loadScene = "Game";
        StartCoroutine(DarkingScreen());
    }

    public void GoToMenu()
    {
        state = true;
        loadScene = "Menu";
        StartCoroutine(DarkingScreen());
    }

    void GoToScene()
    {
        loading = true;
        sceneOperation = Application.LoadLevelAsync(loadScene);
    }

    public void TabContinue()
    {
        state = false;
        blackScreen.SetActive(false);
    }

    IEnumerator DarkingScreen()
    {
        // Alpha rises by 3 per second of frame time, so the fade takes about a third of a second;
        // the clamp that follows removes any overshoot past 1.
        while (blackScreenPanel.alpha < 1)
        {
            yield return new WaitForEndOfFrame();
            blackScreenPanel.alpha += Time.deltaTime * 3;
        }

        blackScreenPanel.alpha = 1f;
        yield return new WaitForEndOfFrame();

        GoToScene();
    }
}
