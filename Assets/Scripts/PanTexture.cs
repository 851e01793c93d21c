/*
 * Scrolls textureToPan diagonally on the last material of this object's MeshRenderer while
 * panTexture is set, and otherwise shows frameTexture there with its offset reset to zero.
 */
using System;
using UnityEngine;

[Serializable]
public class PanTexture : MonoBehaviour
{
    public bool panTexture;
    public float scrollSpeed = 0.5f;
    public MeshRenderer thisRenderer;

    public Texture2D textureToPan;
    public Texture2D frameTexture;

    public virtual void Start()
    {
        // Start overwrites any renderer assigned in the Inspector with the one found on this
        // object.
        thisRenderer = (MeshRenderer) gameObject.GetComponent(typeof(MeshRenderer));
    }

    public virtual void Update()
    {
        if (panTexture) {
            thisRenderer.materials[thisRenderer.materials.Length - 1].mainTexture = textureToPan;
            // The offset grows with game time, so at 4 seconds with the default speed of 0.5 both
            // axes are shifted by 2.
            float offset = Time.time * scrollSpeed;
            thisRenderer.materials[thisRenderer.materials.Length - 1].SetTextureOffset("_MainTex", new Vector2(offset, offset));
        } else {
            thisRenderer.materials[thisRenderer.materials.Length - 1].mainTexture = frameTexture;
            thisRenderer.materials[thisRenderer.materials.Length - 1].SetTextureOffset("_MainTex", new Vector2(0f, 0f));
        }
    }
}
