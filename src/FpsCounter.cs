/*
 * Shows FPS from the last frame's unscaled delta time, refreshing once every _hudRefreshRate
 * seconds whatever the time scale.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// HUD-like frame count calculator 
/// </summary>
public class FpsCounter : MonoBehaviour {

    [SerializeField]
    private Text _fpsText;
    [SerializeField]
    private float _hudRefreshRate = 1f;

    private float _timer;

    void Update() {
        if (Time.unscaledTime > _timer) {
            // A 0.016 s frame gives 62.
            int fps = (int)(1f / Time.unscaledDeltaTime);
            _fpsText.text = "FPS: " + fps;
            _timer = Time.unscaledTime + _hudRefreshRate;
        }
    }

}
