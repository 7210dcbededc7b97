using UnityEngine;

// Tints several widgets together: towards "to" while the pointer is over this object, back to
// "from" when it leaves, over duration seconds.
public class TweenColorMultiple : MonoBehaviour {

	public Color from = Color.white;
	public Color to = Color.white;
	public float duration = 0.2f;
	public UIWidget[] mWidget = new UIWidget[0];

	private float factor = 0f;
	private float direction = -1f;

	void OnHover(bool isOver) {
		direction = isOver ? 1f : -1f;
		enabled = true;
	}

	void Update() {
		factor = duration > 0f ? Mathf.Clamp01(factor + direction * Time.deltaTime / duration) : (direction > 0f ? 1f : 0f);

		Color color = Color.Lerp(from, to, factor);
		for(int i = 0; i < mWidget.Length; i++) {
			if(mWidget[i] != null)
				mWidget[i].color = color;
		}

		if(factor == 0f || factor == 1f)
			enabled = false;
	}
}
