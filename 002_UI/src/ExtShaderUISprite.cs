/// <summary>
/// A UI element whose shader can switch to grey scale.
/// </summary>
public interface IExtShaderUI
{
    ExtShaderUISprite.EShaderType shaderType { get; set; }
}

public class ExtShaderUISprite : UISprite, IExtShaderUI
{
    public enum EShaderType
    {
        Default,
        GrayScale,
    }

    public EShaderType shaderType { get; set; }
}
