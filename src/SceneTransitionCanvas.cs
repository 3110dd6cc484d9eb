/*
 * Provides a scene-change overlay as a lazily created singleton that survives scene loads. The
 * first read of instance instantiates the prefab from Resources and keeps it with
 * DontDestroyOnLoad. LoadScene plays the enable animation, waits sceneLoadingDelay, then loads the
 * named scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneTransitionCanvas : MonoBehaviour {

    public const float sceneLoadingDelay = .5f;

    private static SceneTransitionCanvas _instance;

    public Animator animator;

    /// <summary>
    /// Being a new field, setting it leaves the component's own Behaviour.enabled untouched.
    /// </summary>
    private bool enabled;

    public static SceneTransitionCanvas instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed object as false, so a destroyed canvas is
            // recreated on the next read.
            if(!_instance)
            {
                // The prefab root must carry this component, or GetComponent yields null and every
                // read instantiates another copy.
                var canvas = Instantiate(Resources.Load<Transform>("UI/SceneTransitionCanvas"));
                DontDestroyOnLoad(canvas.gameObject);
                _instance = canvas.GetComponent<SceneTransitionCanvas>();
            }

            return _instance;
        }
    }

    public void EnableTransition()
    {
        enabled = true;
        animator.Play("transition-enable");
    }

    public void DisableTransition()
    {
        enabled = false;
        animator.Play("transition-disable");
    }

    public void LoadScene(string name)
    {
        StartCoroutine(loadScene(name));
    }

    IEnumerator loadScene(string name)
    {
        instance.EnableTransition();

        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the load never happens.
        yield return new WaitForSeconds(sceneLoadingDelay);

        // DisableTransition is not called here, so the overlay stays in its enabled animation
        // after the load.
        SceneManager.LoadScene(name);
    }

    public void Awake()
    {
        transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(2, 142, 143, 255);
        transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color32(40, 47, 48, 255);
        transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = new Color32(40, 47, 48, 255);
        transform.GetChild(0).gameObject.transform.GetChild(2).gameObject.GetComponent<Text>().color = new Color32(40, 47, 48, 255);
        transform.GetChild(0).gameObject.transform.GetChild(3).gameObject.GetComponent<Text>().color = new Color32(40, 47, 48, 255);
    }
}
