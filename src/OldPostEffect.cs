/*
 * Camera image effect that blits each frame through a material built from the assigned shader,
 * setting pixel size and line count first. The material is created on first use and destroyed when
 * the component is disabled.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class OldPostEffect : MonoBehaviour
{
  public Shader shader;

  private Material _material;
  public float pixelSize = 1f;
  public int lines = 1;

  protected Material material
  {
    get
    {
      if(_material == null)
      {
        _material = new Material(shader);
        // The material is hidden and never saved with the scene, so OnDisable has to destroy it.
        _material.hideFlags = HideFlags.HideAndDontSave;
      }
      return _material;
    }
  }


  private void OnRenderImage(RenderTexture source, RenderTexture destination)
  {
    if(shader == null)
    {
      return;
    }

    Material m = material;
    m.SetFloat("_PixelSize", pixelSize);
    m.SetInt("_Lines", lines);

    Graphics.Blit(source, destination, m);
  }

  private void OnDisable()
  {
    if (_material)
      DestroyImmediate(_material);
  }
}
