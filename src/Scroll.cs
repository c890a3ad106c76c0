/*
 * Scrolls a renderer's material texture offset, either by fixed steps each frame or on request
 * through scroll.
 */
using UnityEngine;

public class Scroll : MonoBehaviour
{
    public bool autoscroll;
    public float ScrollSpeed = 0.04f;
    public float speedX;
    public float speedY;


    /// <summary>
    /// Mirrors the material offset and is written back when the component is disabled.
    /// </summary>
    Vector2 _savedOffset;
    Renderer _renderer;
    // Start is called before the first frame update
    void Start()
    {
        _renderer = GetComponent<Renderer>();
        // Reading renderer.material gives this renderer its own material instance.
        _savedOffset = _renderer.material.mainTextureOffset;
    }

    public void scroll(float x, float y)
    {
        Vector2 offset = new Vector2(_savedOffset.x+x, _savedOffset.y+y);
        _savedOffset = _renderer.material.mainTextureOffset = offset;
    }

    // Update is called once per frame
    void Update()
    {
        if (autoscroll)
        {
            // Speeds are offset steps per frame, not scaled by delta time.
            Vector2 movement = new Vector2(_savedOffset.x + speedX, _savedOffset.y + speedY);
            _savedOffset = _renderer.material.mainTextureOffset = movement;
        }
    }

    void OnDisable()
    {
        _renderer.material.mainTextureOffset = _savedOffset;
    }
}
