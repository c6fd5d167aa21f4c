/*
 * Edit-mode tool that runs once: it checks that root, atlas and font are set, then walks the
 * descendants of root. It gives every UISprite and UILabel the atlas or font, adds depthAdd to
 * their depth, and logs the count.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UpdateUISprite : MonoBehaviour
{
	public UIAtlas atlas;
	public UIFont font;
	public Transform root;
	public int depthAdd = 0;

	void Update ()
	{
		enabled = false;
		if (root == null) {
			Debug.LogError ("must assigned exist root");
			return;
		}

		if (atlas == null) {
			Debug.LogError ("must assigned UIAtlas first");
			return;
		}

		if (font == null) {
			Debug.LogError ("must assigned UIFont first");
			return;
		}

		Debug.LogWarning ("child count, " + searchChild (root));
	}

	int searchChild (Transform trans)
	{
		int cnt = trans.childCount;
		// Counts the direct children here and adds each subtree's total, so a root with 2
		// children, one of which has 3, returns 5.
		int sumCnt = cnt;
		Transform t;
		UISprite s;
		UILabel l;

		for (int i = cnt - 1; i >= 0; i--) {
			t = trans.GetChild (i);

			if (t.childCount > 0) {
				sumCnt += searchChild (t);
			}

			s = t.GetComponent<UISprite> ();
			if (s != null) {
				s.atlas = atlas;
				s.depth = s.depth + depthAdd;
			}

			l = t.GetComponent<UILabel> ();
			if (l != null) {
				l.font = font;
				l.depth = l.depth + depthAdd;
			}
		}

		return sumCnt;
	}
}
