// Stand-in for the AdColony ad manager on the Award object: the video ad is logged as shown.
using UnityEngine;

public class ADCAdManager : MonoBehaviour
{
    public void ShowAds() => Debug.Log("[ad] AdColony video shown");
}
