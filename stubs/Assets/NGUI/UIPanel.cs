// Stand-in for the NGUI kit's UIPanel: holds its draw depth and alpha; drawing is a renderer's.
public class UIPanel : UIRect
{
	public int depth;
	float m_alpha = 1f;

	public override float alpha
	{
		get { return m_alpha; }
		set { m_alpha = value; }
	}
}
