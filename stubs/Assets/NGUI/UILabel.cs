// Stand-in for the NGUI kit's UILabel: holds its text, colour and font size; drawing is a renderer's.
public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 20;
}
