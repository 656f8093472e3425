/*
 * Holds a small card's image, name text and tintable bottom; no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMiniCounterCard : MonoBehaviour
{
    public Image cardImage;
    public Text cardName;
    public Image bottomToColorize;
}
