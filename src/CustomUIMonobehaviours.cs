using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Alpha range, duration and renderers left out of a fade applied to everything under a root
/// object.
/// </summary>
public class FadeSettings {
    public GameObject fadeGroupRoot;
    
    public float startAlpha;
    public float endAlpha;
    public float fadeTime;
    public CanvasRenderer[] fadeExceptions;
    public bool activateRoot;
}

public class UIUtils : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
