/*
 * Renders a mesh built elsewhere inside a uGUI canvas: the graphic makes no geometry of its own,
 * and the mesh in sharedMesh goes to the CanvasRenderer on every Update and on each PreRender
 * rebuild that isn't culled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DragonBones
{
    /// <summary>
    /// 使用 UnityUI 显示对象的类。
    /// </summary>
    [DisallowMultipleComponent, RequireComponent(typeof(CanvasRenderer), typeof(RectTransform))]
    [ExecuteInEditMode]
    public class UnityUGUIDisplay : MaskableGraphic
    {
        [HideInInspector]
        public Mesh sharedMesh = null;

        private Texture _texture = null;

        public override Texture mainTexture
        {
            get
            {
                // Falls back to the material's texture until one is assigned.
                return _texture == null ? material.mainTexture : _texture;
            }
        }

        public Texture texture
        {
            get
            {
                return _texture;
            }
            set
            {
                if (_texture == value)
                {
                    return;
                }

                _texture = value;
                // Marks the material dirty so the canvas reads mainTexture again.
                SetMaterialDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Leaves the vertex helper empty so the graphic adds no quad of its own.
            vh.Clear();
        }

        public override void Rebuild(CanvasUpdate update)
        {
            base.Rebuild(update);

            if (canvasRenderer.cull)
            {
                return;
            }

            if (update == CanvasUpdate.PreRender)
            {
                canvasRenderer.SetMesh(sharedMesh);
            }
        }

        private void Update()
        {
            canvasRenderer.SetMesh(sharedMesh);
        }
    }
}
