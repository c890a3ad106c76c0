using UnityEngine;

/// <summary>
/// Manages hints (sticky notes)
/// </summary>

public class HintManager : MonoBehaviour
{
    public static HintManager hintManager;

    private void Start()
    {
        // Keeps this manager alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public static HintManager instance
    {
        get
        {
            if (!hintManager)
            {
                // Searches the scene only when nothing is cached; if none is found, this logs an
                // error and returns null.
                hintManager = FindObjectOfType(typeof(HintManager)) as HintManager;

                if (!hintManager)
                {
                    Debug.LogError("There needs to be one active NetworkController script on a GameObject in your scene.");
                }
            }

            return hintManager;
        }
    }
    [SerializeField]
    private Transform hintsCanvas;  //The Canvas the hints are instantiated under
    [SerializeField]
    private GameObject hintPrefab;  //The hint/sticky note prefab

    /// <summary>
    /// Creates a hint as a child of the hintsCanvas
    /// Sets the text to the passed in parameter, default empty
    /// </summary>
    /// <param name="text">The text for the sticky note content </param>
    public static void createHint(string text = "")
    {
        // Each call adds another note centred on the canvas; earlier notes stay until destroyed.
        GameObject hint = Instantiate(instance.hintPrefab, instance.hintsCanvas);
        hint.transform.localPosition = Vector3.zero;
        hint.GetComponent<Hint>().text = text;
    }
}
