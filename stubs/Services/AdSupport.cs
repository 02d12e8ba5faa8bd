// Stands in for the ad service: there is nothing to show.
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class AdSupport : MonoBehaviour
    {
    }
}
