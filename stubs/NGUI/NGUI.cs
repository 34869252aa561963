// Stand-in for the NGUI user-interface library: the widgets, atlases, fonts and button messages that
// the game's scripts call. It draws nothing; it keeps text, colours, positions and values.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISlicedSprite : UIWidget
{
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement;
}

public class UIAtlas : MonoBehaviour
{
    public UIAtlas replacement;

    public Material spriteMaterial = new Material();
}

public class UISlider : MonoBehaviour
{
    public float sliderValue;
}

public class UIButtonPlayAnimation : MonoBehaviour
{
}

/// <summary>
/// Lays its children out in one column, cellHeight apart, from the top down.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 100f;

    public void Reposition()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition = new Vector3(0, -i * cellHeight, 0);
        }
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    public void ResetPosition()
    {
        transform.localPosition = Vector3.zero;
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
    }
}

/// <summary>
/// On a click it sends functionName to target, with its own GameObject as the value.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;

    public string functionName;

    private void OnClick()
    {
        (target ?? gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public static class NGUITools
{
    /// <summary>A copy of prefab under parent.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return Object.Instantiate(prefab, parent.transform);
    }
}
