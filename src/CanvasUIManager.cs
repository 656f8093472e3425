/*
 * Tracks the canvas UI panels, hides them all at start and on HideAll, and exposes itself through
 * a static reference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasUIManager : MonoBehaviour {

	public static CanvasUIManager instance;
	public List<PanelBase> panels;
	public PanelLogin Login;

	// Use this for initialization
	void Start () {
		panels = new List<PanelBase> { Login};

		foreach (PanelBase panel in panels) {
			panel.gameObject.SetActive (false);
		}

		// Set only in Start, so Get returns null before this runs.
		instance = this;
	}

	public static CanvasUIManager Get(){
		return instance;
	}
		
	public void HideAll(){
		foreach (PanelBase panel in panels) {
			panel.gameObject.SetActive (false);
		}
	}
}
