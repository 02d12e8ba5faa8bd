/*
 * Has the same Initialize and IsReady shape as AnimatedSpritePool but does no work. IsReady turns
 * true on the enumerator's first step.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Common
{
    public class LabelPool : MonoBehaviour
    {
        public bool IsReady { get; private set; }

        public IEnumerator Initialize()
        {
            IsReady = true;
            yield break;
        }
    }
}
