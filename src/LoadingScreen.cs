/*
 * Shows a loading screen for two seconds. Show activates the single instance set in Awake and
 * starts StartTimer, which sets AnimationComplete after one second and calls Hide after another.
 * MenuManager.LoadingScreenShown follows the visible state.
 */
using System.Collections;
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public static bool AnimationComplete;

    private static LoadingScreen ms_instance;

    public GameObject DefaultLogo;

    public GameObject BFGLogo;

    public static void Hide()
    {
        MenuManager.LoadingScreenShown = false;
        // Deactivating the object also stops its running coroutines, so an early Hide cancels the
        // pending timer.
        LoadingScreen.ms_instance.gameObject.SetActive(false);
    }

    public static void Show()
    {
        MenuManager.LoadingScreenShown = true;
        LoadingScreen.AnimationComplete = false;
        LoadingScreen.ms_instance.gameObject.SetActive(true);
        // Each Show starts a new timer, after stopping an earlier one that would hide it early.
        LoadingScreen.ms_instance.StopAllCoroutines();
        LoadingScreen.ms_instance.StartCoroutine(LoadingScreen.ms_instance.StartTimer());
    }

    public static LoadingScreen GetInstance
    {
        get
        {
            return LoadingScreen.ms_instance;
        }
        set
        {
            LoadingScreen.ms_instance = value;
        }
    }

    private void Awake()
    {
        LoadingScreen.ms_instance = this;
    }

    private void Start()
    {
        // The BFGLogo object is the one shown; DefaultLogo is switched off.
        this.DefaultLogo.SetActive(false);
        this.BFGLogo.SetActive(true);
    }

    public IEnumerator StartTimer()
    {
        yield return new WaitForSeconds(1f);
        LoadingScreen.AnimationComplete = true;
        yield return new WaitForSeconds(1f);
        LoadingScreen.Hide();
        yield break;
    }
}
