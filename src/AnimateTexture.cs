/*
 * Slides the shared material's main texture across four horizontal frames, moving to the next
 * frame whenever more than 0.01 seconds have passed since the last step. Because the material is
 * shared, every renderer using it animates together.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NorvaDex/Animation/Texture")]
public class AnimateTexture : MonoBehaviour
{
    Material _material = null;
    private int animation_index = 0;
    private float last_animate_time = 0;
    void Start()
    {
        _material = transform.gameObject.GetComponent<Renderer>().sharedMaterial;
    }

    void Update()
    {
        if (Time.time - last_animate_time > 0.01f)
        {
            last_animate_time = Time.time;
            animation_index += 1;
            if (animation_index >= 4) { animation_index = 0; }
        }
        if (_material != null)
        {
            // Offset x is index * 0.25, so frame 3 shows the strip from 0.75 to 1.0.
            _material.SetTextureOffset("_MainTex", new Vector2(animation_index * 0.25f, 0));
        }
    }
}
