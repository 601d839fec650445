using UnityEngine;

/// <summary>
/// Behaviour with empty Start and Update; it adds nothing beyond marking its object.
/// </summary>
public class IconItem : MonoBehaviour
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
