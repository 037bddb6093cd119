/*
 * Applies a night-vision shader to a tk2d sprite's material with a movable see-through hole.
 * OnEnable feeds the shader the sprite's UV corners, its bounds and the hole texture's pixel size.
 * Update recentres the hole on positionHole every frame. Start disables the component when image
 * effects or the shader are unsupported.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
[ExecuteInEditMode]
public class gzNightVisionEffect : MonoBehaviour
{
    public Shader nightVisionShader;
    public Vector2 positionHole = new Vector2(0, 0);
    public Texture2D holeTexture;

    private Material shader_material;
    /// <summary>
    /// Packed for the shader: the UV corners as x,y and z,w; the bounds as min x, min y, width,
    /// height; the hole as left, bottom, width, height.
    /// </summary>
    private Vector4 mainTexUV = new Vector4();
    private Vector4 mainTexBound = new Vector4();
    private Vector4 holeBound = new Vector4();

    void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (!nightVisionShader || !nightVisionShader.isSupported)
        {
            enabled = false;
            return;
        }
    }

    public virtual void OnEnable()
    {
        // Without a hole texture, shader_material stays unset and Update does nothing.
        if (holeTexture)
        {
            tk2dSprite sprite = GetComponent<tk2dSprite>();

            Mesh mesh = sprite.GetComponent<MeshFilter>().sharedMesh;

            // This edits sharedMaterial, so every renderer sharing that material gets the shader
            // and its values.
            shader_material = GetComponent<Renderer>().sharedMaterial;

            // Takes uv[0] and uv[3] as the sprite's two opposite UV corners.
            mainTexUV.x = mesh.uv[0].x; mainTexUV.y = mesh.uv[0].y;
            mainTexUV.z = mesh.uv[3].x; mainTexUV.w = mesh.uv[3].y;

            Bounds bounds = sprite.GetBounds();

            mainTexBound.x = bounds.min.x;
            mainTexBound.y = bounds.min.y;
            mainTexBound.z = bounds.size.x;
            mainTexBound.w = bounds.size.y;

            holeBound.x = holeBound.y = 0;
            // The hole size is in texture pixels, not world units.
            holeBound.z = holeTexture.width;
            holeBound.w = holeTexture.height;

            shader_material.shader = nightVisionShader;
            shader_material.SetVector("_MainTexUV", mainTexUV);
            shader_material.SetVector("_MainTexBound", mainTexBound);
            shader_material.SetVector("_HoleTexBound", holeBound);
            shader_material.SetTexture("_HoleTex", holeTexture);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (shader_material)
        {
            // Converts a centre point to a bottom-left corner: a positionHole of (100, 50) with a
            // 64x32 hole gives x = 68 and y = 34.
            holeBound.x = positionHole.x - holeBound.z * 0.5f;
            holeBound.y = positionHole.y - holeBound.w * 0.5f;
            shader_material.SetVector("_HoleTexBound", holeBound);
        }
    }
}
