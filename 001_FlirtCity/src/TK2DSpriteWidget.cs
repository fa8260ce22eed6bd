/// <summary>
/// NGUI widget that draws the 2D Toolkit sprite on the same object, so it sorts by widget depth
/// among the interface. The shader type picks plain, skin-tinted (HSB), grey or solid drawing.
/// </summary>
public class TK2DSpriteWidget : UIWidget
{
	public enum EShaderType
	{
		Simple,
		HSB,
		Grey,
		Solid
	}

	private EShaderType mShaderType = EShaderType.Simple;

	public EShaderType shaderType
	{
		get { return mShaderType; }
		set { mShaderType = value; }
	}
}
