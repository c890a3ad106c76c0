using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Holds all relevant information for an individual sticky note hint
/// </summary>
public class Hint : MonoBehaviour
{
   
    [SerializeField]
    private Text _text;

    /// <summary>
    /// The text on the sticky note
    /// </summary>
    public string text
    {
        get
        {
            return _text.text;
        }
        set
        {
            // Writes straight into the serialized Text, so _text must be assigned.
            _text.text = value;
        }
    }

    /// <summary>
    /// Simple call to destroy this hint from anywhere
    /// </summary>
    public void destroy()
    {
        // Removes the whole note object, not just this component.
        Destroy(gameObject);
    }
}
