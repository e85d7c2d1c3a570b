using UnityEngine;

/// <summary>
/// Opens the platform share sheet with a fixed link five seconds after the scene starts.
/// </summary>
public class ShareContent : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Called by name, so the method name must stay unchanged.
        Invoke("asd", 5);
    }
    void asd()
    {
        NativeShare share = new NativeShare();
        share.SetText("http://google.com");
        share.Share();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
