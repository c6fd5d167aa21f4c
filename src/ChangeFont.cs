/*
 * Recursively walks the changeFontRoot hierarchy, giving every Text found the newFont with Normal
 * style and counting each change in cout. The walk runs once on the first Update, edit mode
 * included, because Update disables the component first.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ChangeFont : MonoBehaviour
{
	public Transform changeFontRoot;

	public Font newFont;

	private int cout;

	private void Update()
	{
		this.enabled = false;
		this.changeFont();
	}

	private void changeFont()
	{
		this.findFontText(this.changeFontRoot);
	}

	private void findFontText(Transform trans)
	{
		// A missing root or font stops the walk at that node.
		if (trans == null || this.newFont == null)
		{
			return;
		}
		Text component = trans.GetComponent<Text>();
		if (component != null)
		{
			component.font = this.newFont;
			component.fontStyle = FontStyle.Normal;
			this.cout++;
			Debug.LogError("fuck " + this.cout);
		}
		int childCount = trans.childCount;
		int i = 0;
		while (i < childCount)
		{
			this.findFontText(trans.GetChild(i));
			i++;
		}
	}
}
