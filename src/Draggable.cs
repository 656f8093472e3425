using UnityEngine;

// Marks the card prefab as draggable; UIBoard removes it from display-only copies
public class Draggable : MonoBehaviour {

}
