// Stand-in for NGUI's UILabel, not the real one: it only holds its text.
public class UILabel : UnityEngine.MonoBehaviour {
	public string text = string.Empty;
}
