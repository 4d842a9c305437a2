// A plain stand-in for the engine's UI: only the members that src/ calls; nothing is drawn.
namespace UnityEngine.UI;

public enum CanvasUpdate
{
    Layout,
    PreRender,
}

public class VertexHelper
{
    public void Clear() { }
}

public class Graphic : MonoBehaviour
{
    public virtual Material material { get; set; }
    public virtual Texture mainTexture => null;
    public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

    public virtual void SetMaterialDirty() { }
    protected virtual void OnPopulateMesh(VertexHelper vh) { }

    public virtual void Rebuild(CanvasUpdate update)
    {
        if (update == CanvasUpdate.PreRender)
        {
            OnPopulateMesh(new VertexHelper());
        }
    }
}

public class MaskableGraphic : Graphic { }

public class InputField : MonoBehaviour
{
    public string text = string.Empty;
}
