using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behavior; both Unity methods are empty.
/// </summary>
public class UIShowCardPlayed : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
