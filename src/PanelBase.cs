using UnityEngine;

// Base of the panels that CanvasUIManager shows and hides
public class PanelBase : MonoBehaviour {
    public virtual void Start() {
    }
}
