/*
 * Scales the object from originScale by how the current screen compares to a reference resolution.
 * After one adjustment the component disables itself, so Update rescales only once each time the
 * component is enabled.
 */
using UnityEngine;

/// <summary>
/// 自动调整自身尺寸大小
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NorvaDex/Assist/AutoAjustSize")]
public class AutoAjustSize : MonoBehaviour
{
    public AutoAJustType AjustType;
    public Vector2 RelativeResolution;//相对分辨率
    public Vector3 originScale;//记录对象初始化尺寸
    public enum AutoAJustType
    {
        BaseOnWidth,
        BaseOnHeight,
        Both
    }

    void Awake()
    {
        this.enabled = true;
    }

    void Update()
    {
        AjustSize();
    }

    public void AjustSize()
    {
        float mRate = 0;
        if (AjustType == AutoAJustType.BaseOnWidth)
        {
            mRate = Screen.width / RelativeResolution.x;
        }
        else if (AjustType == AutoAJustType.BaseOnHeight)
        {
            mRate = Screen.height / RelativeResolution.y;
        }
        else
        {
            // Both averages the two ratios: a 1920x1080 screen against a 960x720 reference gives
            // (2 + 1.5) * 0.5 = 1.75.
            mRate = (Screen.width / RelativeResolution.x + Screen.height / RelativeResolution.y) * 0.5f;
        }
        transform.localScale = originScale * mRate;
        this.enabled = false;
    }
}
