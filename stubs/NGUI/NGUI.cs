// Replacement for NGUI (a small stand-in of the members the scripts use): widgets keep their state, nothing is drawn; Host.Tap sets UICamera.lastHit.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected int mDepth;
    [SerializeField] protected float mAlpha = 1;

    public int depth { get { return mDepth; } set { mDepth = value; } }
    public float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] UIFont mFont;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public UIFont font { get { return mFont; } set { mFont = value; } }
}

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
    public List<UIWidget> widgets
    {
        get
        {
            List<UIWidget> list = new List<UIWidget>();
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                Transform t = w.transform;
                while (t.GetComponent<UIPanel>() == null) t = t.parent;
                if (w.enabled && t.GetComponent<UIPanel>() == this) list.Add(w);
            }
            return list;
        }
    }
}

public class UICamera : MonoBehaviour
{
    public static RaycastHit lastHit;
}
