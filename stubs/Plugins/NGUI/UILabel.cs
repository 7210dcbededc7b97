// Stand-in for the NGUI plug-in's UILabel: holds its text; draws nothing.
public class UILabel : UIWidget
{
	public string text = "";

	// NGUI rebuilds the label's geometry here; nothing is drawn, so there is nothing to rebuild.
	public void Update() { }

	// NGUI fits the box collider to the printed text; no text is printed, so there is no size to fit.
	public void ResizeCollider() { }
}
