// Stand-in for the Google Analytics plug-in's component: a plain behaviour handed to the bridge.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
}
