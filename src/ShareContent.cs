using UnityEngine;

/// <summary>
/// Opens the platform share sheet with a fixed link five seconds after the scene starts.
/// </summary>
public class ShareContent : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Invoke(nameof(ShareLink), 5);
    }
    void ShareLink()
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
