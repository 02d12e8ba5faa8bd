// Stands in for 2D Toolkit's sprite and sprite animator so that the game runs without it:
// a sprite keeps its name, colour and scale; an animation plays for half a second.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public string spriteName = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public void SetSprite(string name)
    {
        spriteName = name;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public const float ClipTime = 0.5f;

    private float endTime = -1f;

    public bool Playing
    {
        get { return Time.time < endTime; }
    }

    public void Play(string clip)
    {
        endTime = Time.time + ClipTime;
    }
}
