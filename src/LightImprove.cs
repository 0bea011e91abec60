using UnityEngine;

/// <summary>
/// Runs in edit mode too, so bias edits show without entering play.
/// </summary>
[ExecuteInEditMode()]
public class LightImprove : MonoBehaviour
{
    public float setBias = -1.0f;

    // Update is called once per frame
    void Update()
    {
        GetComponent<Light>().shadowBias = setBias;
    }
}
