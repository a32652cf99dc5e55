/*
 * Blits each rendered frame through a material made from the assigned shader.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Pixelate : MonoBehaviour
{
	
    [SerializeField] private Shader shader;
    private Material material;
    [SerializeField] private float blockScale = 1.0f;
    [SerializeField] private float paletteRange = 1.0f;
    /// <summary>
    /// The material is created on first use, kept out of the scene and out of saves, and gets the
    /// current inspector values on every call; OnDisable destroys it so the next render rebuilds
    /// it.
    /// </summary>
    private Material Material()
    {
        if (!material)
        {
            material = new Material(shader);
            material.hideFlags = HideFlags.HideAndDontSave;
        }
        material.SetFloat("_BlockScale", blockScale);
        material.SetFloat("_PaletteRange", paletteRange);
        return material;
    }
    void OnDisable()
    {
        if (material)
        {
            DestroyImmediate(material);
        }
    }
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, this.Material());
    }
}
