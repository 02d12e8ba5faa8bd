// Stands in for NGUI (widgets, event listener, input, scroll view, tweens, localization) so that the game runs without it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;
    public VoidDelegate onSubmit;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int height;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UITexture : UIWidget
{
}

public class UIInput : MonoBehaviour
{
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public string value = "";
    public OnValidate onValidate;
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;

    /// <summary>
    /// Only records the target; NGUI's CenterOn also springs the scroll view so the target ends up
    /// centred.
    /// </summary>
    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
    }
}

public class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public Style style;
    public float duration = 1f;
    protected float elapsed;
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.worldSpace = worldSpace;
        tween.from = worldSpace ? go.transform.position : go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.elapsed = 0f;
        tween.style = Style.Once;
        tween.enabled = true;
        return tween;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        // Loop is clamped like Once, and a finished Once tween stays enabled. NGUI repeats Loop
        // tweens and disables a Once tween when it ends.
        float factor = style == Style.PingPong ? Mathf.PingPong(elapsed / duration, 1f) : Mathf.Clamp01(elapsed / duration);
        Vector3 value = Vector3.Lerp(from, to, factor);
        if (worldSpace)
        {
            transform.position = value;
        }
        else
        {
            transform.localPosition = value;
        }
    }
}

public static class Localization
{
    public static string language = "English";
    private static Dictionary<string, string[]> table;
    private static string[] languages;

    public static string Get(string key)
    {
        if (table == null)
        {
            Load();
        }
        string[] values;
        int column = Array.IndexOf(languages, language);
        return table.TryGetValue(key, out values) && column > 0 && column < values.Length ? values[column] : key;
    }

    private static void Load()
    {
        table = new Dictionary<string, string[]>();
        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.txt"));
        languages = ParseLine(lines[0]);
        for (int i = 1; i < lines.Length; i++)
        {
            string[] values = ParseLine(lines[i]);
            if (values.Length > 1)
            {
                table[values[0]] = values;
            }
        }
    }

    private static string[] ParseLine(string line)
    {
        List<string> values = new List<string>();
        string current = "";
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
            {
                current += c;
                i++;
            }
            else if (c == '"')
            {
                quoted = !quoted;
            }
            else if (c == ',' && !quoted)
            {
                values.Add(current);
                current = "";
            }
            else
            {
                current += c;
            }
        }
        values.Add(current);
        return values.ToArray();
    }
}
