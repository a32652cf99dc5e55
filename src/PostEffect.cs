/*
 * Blits each rendered frame through the assigned material, or copies it unchanged when none is
 * set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PostEffect : MonoBehaviour
{
    [SerializeField] Material mtl;

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        if (mtl)
            Graphics.Blit(src, dst, mtl);
        else
            Graphics.Blit(src, dst);
    }
}
