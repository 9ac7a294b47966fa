using UnityEngine;

/// <summary>
/// A Class that stores stuffs or accesses to them?
/// </summary>
public class G : MonoBehaviour {
    public Camera mainCamera;
    public Canvas mainCanvas;
    /// <summary>
    /// The singleton reference
    /// </summary>
    private static G _ins;
    /// <summary>
    /// Scene search covers access before Awake; throws if no G exists.
    /// </summary>
    public static G Ins => _ins ? _ins : _ins = FindObjectOfType<G>().GetComponent<G>();
    
    private void Awake() {
        _ins = this;
    }
}
